/*
 * Free-look camera state. Player input turns a set of orbit angles (euler), which are applied to
 * an IK pair of transforms so that ikParentTrans turns as if ikChildTrans were aimed by those
 * angles. The camera itself follows ftTargetTransform with a fixed offset. Enter can take a
 * Vector3 that is tracked during the entry blend. Recoil and shake add to the angles, and shake
 * also jitters the camera position. LateUpdate runs Calc and then copies the follow helper's pose
 * onto theTransform.
 */
using Jalrinor.Cs;
using Jalrinor.Components;
using UnityEngine;

/// <summary>
/// 摄像机自由转动动画
/// </summary>
public class StrafeAction : AbsCameraAction
{
    #region Rotate
    public Transform theTransform;

    public Transform ikTransform;
    public Transform ikRefrenceTrans;
    public Transform ikChildTrans;
    public Transform ikParentTrans;
    public Transform ikTempChildTrans;
    public Transform ikTempParentTrans;
    public Transform ikTempTargetTrans;

    public SphereCollider ikSphere;


    public Vector3 euler;
    public Vector2 eulerXRange;
    public Vector2 eulerYRange;
    public Vector2 eulerZRange;
    #endregion

    #region Follow
    public float followTime = 1;
    public Transform ftTransform;
    public Transform ftTargetTransform;
    public Vector3 ftPositionOffset;
    public Vector3 ftRotationOffset;
    #endregion

    public float recoil = 1;
    public float recoilTimeStep = 0.1f;
    public float recoilTimeScale = 1f;

    public bool withRecoil;
    public float recoilTime;
    public AnimationCurve recoilCurveX;
    public AnimationCurve recoilCurveY;

    float currentTime;
    bool inited;

    public Vector3 tempEuler;
    public Vector3 tempDlaTarget;

    int forCount = 1;

    public override void Rotate(Vector3 offset, float t)
    {
        // The offset is scaled by rotateScale and blended by t * rotateT, then each axis is
        // clamped. For example, offset 10, rotateScale 1 and t * rotateT of 0.5 add 5 degrees
        // before the clamp.
        euler = Vector3.Lerp(euler, euler + offset * rotateScale, t * rotateT);
        euler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y);
        euler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y);
        euler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);
    }

    public override void Recoil(float value)
    {
        // Adds recoilTimeStep unless the sum would reach 1, in which case it subtracts instead.
        // For example, 0.95 with step 0.1 becomes 0.85.
        recoilTime = recoilTime + recoilTimeStep >= 1 ? recoilTime - recoilTimeStep : recoilTime + recoilTimeStep;
    }

    public override void Refresh()
    {
        
    }

    public override void Enter(ICameraAction lastAction, params object[] messages)
    {
		// Only a Vector3 message sets an aim point. Resetting currentTime to 0 starts the entry
		// blend, during which Calc keeps re-aiming at that point.
		ShooterMessageHelper.OnType(messages).Case<Vector3>(position=>
		{
			tempDlaTarget = position;
			euler = CalcEuler(tempDlaTarget);
			currentTime = 0;
		});
        
        ftTransform.position = theTransform.position;
        ftTransform.rotation = theTransform.rotation;

        entered = true;

        enabled = true;
    }

    public void Awake()
    {
        Init();
    }

    public override void Init()
    {
        // Init runs its body once, however often it is called. Each helper is created only when
        // none is assigned.
        if (inited)
        {
            return;
        }
        inited = true;

        if (ikTransform == null)
        {
            ikTransform = transform;
        }
        if (ikTempChildTrans == null)
        {
            ikTempChildTrans = new GameObject("ikTempChildGo").transform;
            ikTempChildTrans.parent = ikTransform;
        }
        if (ikTempParentTrans == null)
        {
            ikTempParentTrans = new GameObject("ikTempParentGo").transform;
            ikTempParentTrans.parent = ikTransform;
            // The parent helper is put on the IK layer and given a sphere collider of radius 0.
            ikTempParentTrans.gameObject.layer = LayerMask.NameToLayer("IK");
            ikSphere = ikTempParentTrans.gameObject.Get<SphereCollider>();
            ikSphere.radius = 0;
        }
        if (ikTempTargetTrans == null)
        {
            ikTempTargetTrans = new GameObject("ikTempTargetGo").transform;
            ikTempTargetTrans.parent = ikTransform;
        }

        if (ftTransform == null)
        {
            ftTransform = new GameObject("ftTransformGo").transform;
        }

        // Starting currentTime past enterTime makes Calc skip the entry blend until Enter resets
        // it.
        currentTime = enterTime + 1;
    }

    public void LateUpdate()
    {
        // With time scale 0 nothing is computed, so the camera holds still while paused.
        if (Time.timeScale > 0)
        {
            Calc();

            theTransform.position = ftTransform.position;
            theTransform.rotation = ftTransform.rotation;
        }
    }

    public void Calc()
    {
        // currentTime advances by the frame time. Once it passes enterTime, the Vector3 from Enter
        // is no longer tracked.
        float t = enterTime > 0 && enterTime - currentTime > 0 ? GameManager.Instance.DeltaTime / (enterTime - currentTime) : 1;
        currentTime += GameManager.Instance.DeltaTime;
        if (currentTime > enterTime)
        {
            t = followTime > 0 ? GameManager.Instance.DeltaTime / followTime : 1;
        }
        else
        {
            euler = CalcEuler(tempDlaTarget);
        }
        
        LerpFov(targetCamera.fieldOfView, cameraFov, 0.1f);
        recoilTime = Mathf.Max(0, recoilTime);

        // Recoil subtracts recoilCurveX and adds recoilCurveY, each times recoil. Shake adds a
        // random 0.5..1 share of shake * shakeTime to both x and y.
        tempEuler.x = Mathf.Min(Mathf.Max(eulerXRange.x, euler.x), eulerXRange.y)
            - (withRecoil && recoilTime > 0 ? recoilCurveX.Evaluate(recoilTime) * recoil : 0)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0) 
            ;
        tempEuler.y = Mathf.Min(Mathf.Max(eulerYRange.x, euler.y), eulerYRange.y)
            + (withRecoil && recoilTime > 0 ? recoilCurveY.Evaluate(recoilTime) * recoil : 0)
            + (shakeTime > 0 ? Random.Range(.5f, 1) * shake * shakeTime : 0);
        tempEuler.z = Mathf.Min(Mathf.Max(eulerZRange.x, euler.z), eulerZRange.y);

        // Decay is proportional to recoilTime; for example, 0.4 with a 0.02 s frame and scale 1
        // loses 0.008.
        recoilTime -= GameManager.Instance.DeltaTime * recoilTime * recoilTimeScale;
        recoilTime = Mathf.Max(0, recoilTime);
        shakeTime -= GameManager.Instance.DeltaTime;


        ikTempChildTrans.position = ikChildTrans.position;
        ikTempChildTrans.rotation = ikChildTrans.rotation;
        ikTempParentTrans.position = ikParentTrans.position;
        ikTempParentTrans.rotation = ikParentTrans.rotation;

        // With the parent copy nested under the child copy, turning the child copy to the target
        // angles swings the parent copy as if it were rigidly attached.
        ikTempParentTrans.parent = ikTempChildTrans;

        ikTempChildTrans.rotation = ikRefrenceTrans.rotation * Quaternion.Euler(tempEuler);

        // The nesting is swapped and the parent copy is moved back to ikParentTrans's real
        // position while keeping its new rotation. Both helpers then return under ikTransform.
        ikTempParentTrans.parent = ikTransform;
        ikTempChildTrans.parent = ikTempParentTrans;


        ikTempParentTrans.position = ikParentTrans.position;
        ikTempParentTrans.parent = ikTransform;
        ikTempChildTrans.parent = ikTransform;


        // Writes the result to the real parent; only its rotation changes, since the position is
        // its own.
        ikParentTrans.position = ikTempParentTrans.position;
        ikParentTrans.rotation = ikTempParentTrans.rotation;


        // A lerp factor of 1 takes the follow pose in full each frame: the target rotation times
        // ftRotationOffset, with ftPositionOffset in the target's rotated frame.
        ftTransform.rotation = Quaternion.Lerp(theTransform.rotation,
            ftTargetTransform.rotation * Quaternion.Euler(ftRotationOffset), 1);
        ftTransform.position = Vector3.Lerp(theTransform.position,
            ftTargetTransform.rotation * ftPositionOffset + ftTargetTransform.position, 1);

        if (shakeTime > 0)
        {
            ftTransform.position += Random.onUnitSphere * shakePosition * shakeTime;
        }
    }

    public Vector3 CalcEuler(Vector3 target)
    {
        ikTempTargetTrans.position = target;
        Vector3 euler = Vector3.zero;

        ikTempChildTrans.position = ikChildTrans.position;
        ikTempChildTrans.rotation = ikChildTrans.rotation;
        ikTempParentTrans.position = ikParentTrans.position;
        ikTempParentTrans.rotation = ikParentTrans.rotation;

        // The child copy sits under the parent copy while it looks at the target helper. It is
        // then moved under ikRefrenceTrans so localEulerAngles give the aim relative to the
        // reference, the frame Calc applies tempEuler in.
        ikTempChildTrans.parent = ikTempParentTrans;

        ikTempChildTrans.LookAt(ikTempTargetTrans);
        ikTempChildTrans.parent = ikRefrenceTrans;
        euler = ikTempChildTrans.localEulerAngles;

        ikTempParentTrans.parent = ikTransform;
        ikTempChildTrans.parent = ikTransform;

        // Shifts 0..360 angles above 180 to negative, for example 300 to -60, to match the clamp
        // ranges.
        euler.x = euler.x > 180 ? euler.x - 360 : euler.x;
        euler.y = euler.y > 180 ? euler.y - 360 : euler.y;
        euler.z = euler.z > 180 ? euler.z - 360 : euler.z;

        return euler;
    }
}
