/*
 * Each frame after animation, aims a helper transform at the target, then copies its position and
 * rotation plus fixed offsets onto the spine bone.
 */
using UnityEngine;

public class Spine1LookAt : MonoBehaviour {

    public Transform spine1;
    public Transform fakeSpine1;
    public Transform spine;
    public Transform target;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;

	void LateUpdate () {
		fakeSpine1.LookAt(target.position);
		spine1.position = fakeSpine1.position + positionOffset;
		Quaternion quaternion = fakeSpine1.rotation;
		quaternion.eulerAngles += rotationOffset;
		spine1.rotation = quaternion;
    }
}
