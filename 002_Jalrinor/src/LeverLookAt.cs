/*
 * Moves this object like the end of a lever held at leverTransform. The arm points along -Z of
 * leverTransform.rotation * Euler(euler) with length distance, and the object looks at
 * targetTransform, optionally shifted by two time-driven curves for sway. Calc writes the pose
 * into a helper transform that shares this object's parent, and LateUpdate copies it onto this
 * object. CalcEuler finds the euler that aims the lever toward a world point, using a helper child
 * of the lever.
 */
using UnityEngine;

public class LeverLookAt : MonoBehaviour
{
    public Transform selfTransform;

    public Transform leverTransform;
    public Transform targetTransform;

    public Transform tempLeverTransform;
    Transform tempTransform;

    public Vector3 euler;
    public Vector2 eulerXRange;
    public Vector2 eulerYRange;
    public Vector2 eulerZRange;

    public float distance = 2;
    public float t = 0.1f;

    public bool withAccurate = false;
    public float accurate = 0.1f;
    public float accurateTimeScale = 1;
    public AnimationCurve accurateCurveX;
    public AnimationCurve accurateCurveY;

	// Use this for initialization
	void Awake()
    {
        Init();
	}
	
    public void Init()
    {
        selfTransform = transform;
        if (tempLeverTransform == null)
        {
            tempLeverTransform = new GameObject("tempLever").transform;
        }
        // The helper is reattached to the lever at zero offset even if it was assigned beforehand,
        // so CalcEuler measures angles from the lever's own position.
        tempLeverTransform.parent = leverTransform;
        tempLeverTransform.localPosition = Vector3.zero;

        if (tempTransform == null)
        {
            tempTransform = new GameObject("tempTransform").transform;
        }
        tempTransform.parent = selfTransform.parent;
    }

    Vector3 tempPosition;
    public void LateUpdate()
    {
        Calc();

        selfTransform.position = tempTransform.position;
        selfTransform.rotation = tempTransform.rotation;

        Dev.Log.DrawLine(selfTransform.position, leverTransform.position);
    }

    public Transform Calc()
    {
        euler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y);
        euler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y);
        euler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);

        // Arm offset from the lever. For example, euler zero with distance 2 gives (0,0,-2) in the
        // lever's frame, 2 units behind it.
        Vector3 tempVector3 =  leverTransform.rotation * Quaternion.Euler(euler) * new Vector3(0, 0, -distance);
        if (distance >= 0)
        {
            // For positive distance, the position moves a fraction t of the remaining gap each
            // frame (t 0.1 covers 10%). It then aims at the target plus sway rotated by this
            // object's current rotation.
            tempTransform.position = Vector3.Lerp(selfTransform.position, leverTransform.position + tempVector3, t);
            tempTransform.LookAt(targetTransform.position + selfTransform.rotation * (withAccurate ?
                new Vector3(
                    accurateCurveX.Evaluate(Time.time * accurateTimeScale),
                    accurateCurveY.Evaluate(Time.time * accurateTimeScale),
                    0) * accurate : Vector3.zero
                ));
        }
        else if (distance < 0)
        {
            // For negative distance, the helper is first placed at the unsmoothed point given by
            // distance rather than -distance, on the other side of the lever, and its look
            // rotation is taken from there. It is then put back at the current position and
            // smoothed toward leverTransform.position + tempVector3.
            tempPosition = selfTransform.position;
            tempTransform.position = leverTransform.position + leverTransform.rotation * Quaternion.Euler(euler) * new Vector3(0, 0, distance);
            tempTransform.LookAt(targetTransform.position + tempTransform.rotation * (withAccurate ?
                new Vector3(
                    accurateCurveX.Evaluate(Time.time * accurateTimeScale),
                    accurateCurveY.Evaluate(Time.time * accurateTimeScale),
                    0) * accurate : Vector3.zero
                ));
            tempTransform.position = tempPosition;
            tempTransform.position = Vector3.Lerp(tempTransform.position, leverTransform.position + tempVector3, t);
        }

        return tempTransform;
    }

    public Vector3 CalcEuler(Vector3 target)
    {
        tempLeverTransform.LookAt(target);
        Vector3 euler = tempLeverTransform.localEulerAngles;
        // Shifts 0..360 angles above 180 to negative, for example 300 to -60, so they compare with
        // the clamp ranges.
        euler.x = euler.x > 180 ? euler.x - 360 : euler.x;
        euler.y = euler.y > 180 ? euler.y - 360 : euler.y;
        euler.z = euler.z > 180 ? euler.z - 360 : euler.z;
        return euler;
    }
}
