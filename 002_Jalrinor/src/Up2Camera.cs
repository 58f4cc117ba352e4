/*
 * Each frame turns this object toward a fixed world point, using the main camera's backward
 * direction as the up hint.
 */
using UnityEngine;

public class Up2Camera : MonoBehaviour {

    public Transform selfTransform;

    public Vector3 target;

    public virtual void Start()
    {
        selfTransform = transform;
    }

    public virtual void Update()
    {
        selfTransform.LookAt(target, Camera.mainCamera.transform.rotation * Vector3.back);
    }
}
