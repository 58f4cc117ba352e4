/*
 * Each LateUpdate while the game runs, Calc eases a helper transform toward a point distance
 * behind the lever, turned by euler relative to the reference, and the camera copies that pose.
 * Enter with a Vector3 aims euler at that point and restarts currentTime, so that for enterTime
 * seconds Calc keeps re-aiming at it. After that, Rotate nudges euler within the clamped ranges.
 * Init runs once, from Awake. The inherited shake fields add random jitter while shakeTime is
 * positive.
 */
using UnityEngine;

/// <summary>
/// 摄像机待机动画: the camera stands distance behind the lever, turned by euler from the reference, and looks at the target.
/// </summary>
public class IdleAction : AbsCameraAction
{
    public Transform theTransform;
    public Transform leverTransform;
    public Transform refrenceTrans;
    public Transform targetTransform;
    public Transform tempTransform;

    public Vector3 euler;
    public Vector2 eulerXRange;
    public Vector2 eulerYRange;
    public Vector2 eulerZRange;

    public float distance = 10;
    public float followTime = 1;

    public float currentTime;
    public Vector3 tempEuler;
    public Vector3 tempPosition;
    public Vector3 tempTarget;

    bool inited;

    public override void Rotate(Vector3 offset, float t)
    {
        // Eases euler by the fraction t*rotateT toward euler + offset*rotateScale, then clamps
        // each axis; with x range (-10,20), x 15, a scaled offset of 10 and a fraction of 1, the
        // result is 25, clamped to 20.
        euler = Vector3.Lerp(euler, euler + offset * rotateScale, t * rotateT);
        euler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y);
        euler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y);
        euler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);
    }

    public override void Recoil(float value)
    {
    }

    public override void Refresh()
    {
    }

    public override void Enter(ICameraAction lastAction, params object[] messages)
    {
        // Only a Vector3 message changes the aim; other messages leave euler and currentTime as
        // they were.
        messages.OnType().Case<Vector3>(position =>
        {
            tempTarget = position;
            euler = CalcEuler(tempTarget);
            // Restarting currentTime opens the enterTime window in which Calc recomputes euler
            // from tempTarget every frame.
            currentTime = 0;
        });

        entered = true;
        enabled = true;
    }

    public void Awake()
    {
        Init();
    }

    public override void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;

        if (tempTransform == null)
        {
            // Calc writes each frame's pose into this helper and returns it.
            tempTransform = new GameObject("tempTransformGo").transform;
        }

        // Starting past enterTime makes Calc follow euler from the first frame, with no entry turn
        // before the first Enter.
        currentTime = enterTime + 1;
    }

    public void LateUpdate()
    {
        if (Time.timeScale > 0)
        {
            Transform trans = Calc(followTime);

            theTransform.position = trans.position;
            theTransform.rotation = trans.rotation;
        }
    }

    /// <summary>
    /// The camera's next pose: during enterTime it turns to the entered target, then follows euler in time seconds.
    /// </summary>
    public virtual Transform Calc(float time)
    {
        // During entry, t is this frame's share of the time left, so the blend arrives as
        // enterTime ends; with enterTime 1, currentTime 0.5 and delta 0.1, t is 0.2. When
        // enterTime is zero or has passed, t is 1.
        float t = enterTime > 0 && enterTime - currentTime > 0 ? GameManager.Instance.DeltaTime / (enterTime - currentTime) : 1;
        currentTime += GameManager.Instance.DeltaTime;
        if (currentTime > enterTime)
        {
            // After entry, each frame covers delta/time of the remaining gap; with time 1 and
            // delta 0.02, that is 2%.
            t = time > 0 ? GameManager.Instance.DeltaTime / time : 1;
        }
        else
        {
            euler = CalcEuler(tempTarget);
        }

        LerpFov(targetCamera.fieldOfView, cameraFov, t);

        tempEuler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0);
        tempEuler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0);
        tempEuler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);

        shakeTime -= GameManager.Instance.DeltaTime;

        // v is the offset from unclamped euler at distance; v2 is a point 10 behind the lever
        // along the clamped, shaken angles; v3 is the camera position eased toward lever plus v.
        Vector3 v = refrenceTrans.rotation * Quaternion.Euler(euler) * new Vector3(0, 0, -distance);
        Vector3 v2 = leverTransform.position + refrenceTrans.rotation * Quaternion.Euler(tempEuler) * new Vector3(0, 0, -10);
        Vector3 v3 = Vector3.Lerp(theTransform.position, leverTransform.position + v, t);

        float fAngle = Vector3.Angle(targetTransform.position - v2, targetTransform.position - v3);
        // When the two directions to the target are within 1° of parallel or opposite, the helper
        // takes the facing seen from v2 and is then placed at v3; otherwise it looks at tempTarget
        // from v3.
        if (fAngle < 1 || fAngle > 179)
        {
            tempPosition = theTransform.position;
            tempTransform.position = v2;
            tempTransform.LookAt(targetTransform.position);
            tempTransform.position = v3;
        }
        else
        {
            tempTransform.position = v3;
            tempTransform.LookAt(tempTarget);
        }

        if (shakeTime > 0)
        {
            tempTransform.position += Random.onUnitSphere * shakePosition * shakeTime;
        }

        return tempTransform;
    }

    /// <summary>
    /// The euler (from the reference) that turns the view from the lever to the target.
    /// </summary>
    public Vector3 CalcEuler(Vector3 target)
    {
        Vector3 euler = (Quaternion.Inverse(refrenceTrans.rotation) * Quaternion.LookRotation(target - leverTransform.position)).eulerAngles;
        // eulerAngles returns 0 to 360; mapping values above 180 to negatives lets ranges such as
        // (-30,30) clamp correctly, so 350 becomes -10.
        euler.x = euler.x > 180 ? euler.x - 360 : euler.x;
        euler.y = euler.y > 180 ? euler.y - 360 : euler.y;
        euler.z = euler.z > 180 ? euler.z - 360 : euler.z;
        return euler;
    }
}
