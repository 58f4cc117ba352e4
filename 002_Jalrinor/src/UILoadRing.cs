/*
 * Spinner that turns the object clockwise about z by 360 / 12 = 30 degrees every 0.3 s. Each
 * enable starts a new coroutine, and the loop ends once the object is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILoadRing : MonoBehaviour
{
	public Transform selfTransform;
	
	private float stepTime = 0.3f;
	private int stepCount = 12;
	
	void Awake()
	{
		selfTransform = this.transform;
	}
	
	void OnEnable() 
	{
		StartCoroutine(RotateC());
	}
	
	IEnumerator RotateC()
	{
		float euler = 360f / stepCount;
		while (gameObject.active) 
		{
			Vector3 localEulerAngles = selfTransform.localEulerAngles;
			localEulerAngles.z -= euler;
			selfTransform.localEulerAngles = localEulerAngles;
			
			yield return new WaitForSeconds(stepTime);
		}
	}
}
