/*
 * Turns this object toward a world point each LateUpdate after scaling the point's offset from
 * this object on each axis. The default scale (1,0,1) removes the height difference, so the object
 * turns only horizontally. rotateOffset is then added to the resulting local Euler angles.
 */
using UnityEngine;

/// <summary>
/// 使transform朝向目标
/// </summary>
public class LookAt : MonoBehaviour
{
    public Vector3 target;
    public Transform selfTransform;
    public Vector3 targetScale = new Vector3(1, 0, 1);
    public Vector3 rotateOffset = Vector3.zero;

    void Awake()
    {
        selfTransform = transform;
    }

    public void LateUpdate()
    {
        target.x = selfTransform.position.x 
            + (target.x - selfTransform.position.x) * targetScale.x;
        target.y = selfTransform.position.y
            + (target.y - selfTransform.position.y) * targetScale.y;
        target.z = selfTransform.position.z
            + (target.z - selfTransform.position.z) * targetScale.z;

        selfTransform.LookAt(target);
        selfTransform.localEulerAngles += rotateOffset;
    }
}
