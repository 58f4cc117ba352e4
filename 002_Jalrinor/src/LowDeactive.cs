/*
 * Turns this object and all its children on at start on high-end systems, and off on all others.
 */
using UnityEngine;
using Jalrinor.Unity;

public class LowDeactive : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        if (SysInfoManager.IsSysLevelHigh)
        {
            gameObject.SetActiveRecursively(true);
        }
        else
        {
            gameObject.SetActiveRecursively(false);
        }
	}
}
