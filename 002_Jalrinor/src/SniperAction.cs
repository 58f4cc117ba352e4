/*
 * Scoped camera state built on IdleAction. On entry it takes the previous idle-type state's euler
 * angles. Each Calc blends the field of view, clamps and shakes the orbit angles, and places a
 * helper transform that looks at the target offset by sway and recoil curves. Recoil raises a
 * recoilTime capped at 1 that decays every frame, and SetAcc turns an accuracy value into sway and
 * recoil strengths.
 */
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// 摄像机狙击动画
/// </summary>
public class SniperAction : IdleAction
{
    public float tempTime;
    
	public float accurate = 0.1f;
    public float accurateTimeScale = 1;
	
	public float recoil = 1;
    public float recoilTimeStep = 0.1f;
    public float recoilTimeScale = 1f;
	
	public bool withAccurate;
	public AnimationCurve accurateCurveX;
	public AnimationCurve accurateCurveY;

    public bool withRecoil;
    public float recoilTime;
    public AnimationCurve recoilCurveX;
    public AnimationCurve recoilCurveY;

    public override void Enter(ICameraAction lastAction, params object[] messages)
    {
        // Copying euler before base.Enter keeps the view direction continuous when switching from
        // another IdleAction.
        if (lastAction  is IdleAction)
        {
            IdleAction action = (IdleAction)lastAction;
            euler = action.euler;
        }

        base.Enter(lastAction, messages);
        tempTime = Time.time;
    }

    public override void Recoil(float value)
    {
        // Each shot adds recoilTimeStep, capped at 1; for example, 0.95 + 0.1 gives 1.
        recoilTime = Mathf.Min(recoilTime + recoilTimeStep, 1);
    }

    public override void SetAcc(int value)
    {
        // A value of 100 or more gives no sway or recoil. A value of 50 gives accurate 1 and
        // recoil 10, and a value of 0 gives 2 and 20.
        recoil = 10 * Mathf.Max(0f, 100 - value) / 50f;
        accurate = Mathf.Max(0f, 100 - value) / 50f;
    }

    public override UnityEngine.Transform Calc(float time)
    {
        // During the entry blend, t is this frame's share of the blend time left, so the approach
        // completes at enterTime. For example, 0.5 s left and a 0.02 s frame give 0.04. After the
        // blend, t comes from the time argument.
        float t = enterTime > 0 && enterTime - currentTime > 0 ? GameManager.Instance.DeltaTime / (enterTime - currentTime) : 1;
        currentTime += GameManager.Instance.DeltaTime;
        if (currentTime > enterTime)
        {
            t = time > 0 ? GameManager.Instance.DeltaTime / time : 1;
        }
        else
        {
            // During the blend, the angles are recomputed toward tempTarget every frame so the
            // camera stays aimed at it.
            euler = CalcEuler(tempTarget);
        }
        // Sway time counts from Enter minus enterTime and is held at 0 until then, so the sway
        // curves start only after the entry blend.
        float tacc = Mathf.Max(Time.time - tempTime - enterTime, 0);
        Vector3 acc = tempTransform.rotation * (withAccurate ? new Vector3(
            accurateCurveX.Evaluate(tacc * accurateTimeScale),
            accurateCurveY.Evaluate(tacc * accurateTimeScale), 0) * accurate : Vector3.zero);
        Vector3 rac = tempTransform.rotation * (withRecoil && recoilTime > 0 ?
            new Vector3(
            recoilCurveX.Evaluate(recoilTime),
            recoilCurveY.Evaluate(recoilTime), 0) * recoil : Vector3.zero);
        
        LerpFov(targetCamera.fieldOfView, cameraFov, t);

        tempEuler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0);
        tempEuler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0);
        tempEuler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);

        shakeTime -= GameManager.Instance.DeltaTime;

        // Decay is proportional to recoilTime, so it falls off exponentially. For example, 0.5
        // with a 0.02 s frame and scale 1 loses 0.01.
        recoilTime -= GameManager.Instance.DeltaTime * recoilTime * recoilTimeScale;
        recoilTime = Mathf.Max(0, recoilTime);

        Vector3 v = refrenceTrans.rotation * Quaternion.Euler(euler) * new Vector3(0, 0, -distance);
        Vector3 v2 = leverTransform.position + refrenceTrans.rotation * Quaternion.Euler(tempEuler) * new Vector3(0, 0, -10);
        Vector3 v3 = Vector3.Lerp(theTransform.position, leverTransform.position + v, t);

        // When the far aim point v2 and the new position v3 lie almost on one line through the
        // target (under 1 or over 179 degrees), the rotation is taken from v2 looking at the
        // target plus sway and recoil. Otherwise the camera looks from v3 straight at tempTarget.
        float fAngle = Vector3.Angle(targetTransform.position - v2, targetTransform.position - v3);
        if (fAngle < 1 || fAngle > 179)
        {
            tempPosition = theTransform.position;
            tempTransform.position = v2;
            tempTransform.LookAt(targetTransform.position + acc + rac);
            tempTransform.position = v3;
        }
        else
        {
            tempTransform.position = v3;
            tempTransform.LookAt(tempTarget);
        }


        if (shakeTime > 0)
        {
            // Position shake scales with the remaining shakeTime, so it fades as shakeTime
            // approaches 0.
            tempTransform.position += Random.onUnitSphere * shakePosition * shakeTime;
        }


        return tempTransform;
    }
}
