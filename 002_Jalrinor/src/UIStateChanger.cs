/*
 * On Start, asks ShooterUIManager to move to the UI state named by stateName.
 */
using UnityEngine;
using Jalrinor.Cs;

public class UIStateChanger : MonoBehaviour 
{
	public string stateName;
	
	void Start()
	{
		ShooterUIManager.Instance.Next(stateName);
	}
}
