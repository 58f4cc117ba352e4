/*
 * Keeps this object within a bounded offset from targetTransform. Each LateUpdate, the position
 * offset from the target is clamped per axis and approached by a fraction tPosition. The rotation
 * relative to the target is clamped per axis in Euler degrees and applied directly.
 */
using UnityEngine;

/// <summary>
/// 修正2个Transform之间的位移和旋转
/// </summary>
public class OffsetDirector : MonoBehaviour
{
    public Transform selfTransform;

    public Transform targetTransform;

    public Vector2 positionXRange = new Vector2(float.NegativeInfinity, float.PositiveInfinity);
    public Vector2 positionYRange = new Vector2(float.NegativeInfinity, float.PositiveInfinity);
    public Vector2 positionZRange = new Vector2(float.NegativeInfinity, float.PositiveInfinity);

    public Vector2 rotationXRange = new Vector2(-360, 360);
    public Vector2 rotationYRange = new Vector2(-360, 360);
    public Vector2 rotationZRange = new Vector2(-360, 360);

    public float tPosition = 0.1f;
    public float tRotation = 0.1f;

    void Awake()
    {
        selfTransform = transform;
    }

    void LateUpdate()
    {
        Vector3 tempPos = selfTransform.position - targetTransform.position;
        tempPos.x = Mathf.Min(Mathf.Max(tempPos.x, positionXRange.x), positionXRange.y);
        tempPos.y = Mathf.Min(Mathf.Max(tempPos.y, positionYRange.x), positionYRange.y);
        tempPos.z = Mathf.Min(Mathf.Max(tempPos.z, positionZRange.x), positionZRange.y);
        // With the default infinite ranges, the clamped offset equals the current one, so the lerp
        // target is the current position and nothing moves. When clamped, tPosition 0.1 closes 10%
        // of the gap per frame.
        selfTransform.position = Vector3.Lerp(selfTransform.position,
            targetTransform.position + tempPos, tPosition);
        // Relative rotation of this object in the target's frame. eulerAngles yields each axis in
        // 0..360 before the clamp.
        Vector3 tempRot = (Quaternion.Inverse(targetTransform.rotation) *
                selfTransform.rotation).eulerAngles;
        tempRot.x = Mathf.Min(Mathf.Max(tempRot.x, rotationXRange.x), rotationXRange.y);
        tempRot.y = Mathf.Min(Mathf.Max(tempRot.y, rotationYRange.x), rotationYRange.y);
        tempRot.z = Mathf.Min(Mathf.Max(tempRot.z, rotationZRange.x), rotationZRange.y);
        // Rebuilds the world rotation from the target's rotation and the clamped relative angles.
        selfTransform.rotation =targetTransform.rotation * Quaternion.Euler(tempRot);

        tempRot = Quaternion.FromToRotation(targetTransform.rotation.eulerAngles,
                selfTransform.rotation.eulerAngles).eulerAngles;
    }
}
