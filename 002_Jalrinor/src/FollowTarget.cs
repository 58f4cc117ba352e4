using UnityEngine;

/// <summary>
/// Keeps this object at the target, moved by positionOffset and turned by rotationOffset in the target's frame.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public Transform target;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;

    void LateUpdate()
    {
        transform.position = target.position + target.rotation * positionOffset;
        transform.rotation = target.rotation * Quaternion.Euler(rotationOffset);
    }
}
