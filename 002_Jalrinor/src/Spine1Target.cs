/*
 * Keeps this object ten units in front of the assigned camera every frame.
 */
using UnityEngine;

public class Spine1Target: MonoBehaviour {
	public Transform cameraTransform;

	public Transform selfTransform;

	void Awake() {
		selfTransform = transform;
	}

	void Update () {
		selfTransform.position = cameraTransform.position + cameraTransform.forward * 10.0f;
	
	}	
}
