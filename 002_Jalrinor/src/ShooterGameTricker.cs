/*
 * Holds tunable camera settings for the idle, aim, sniper and strafe camera actions and pushes
 * them onto those components every frame. Reset must run first: it looks up the action components
 * and the crosshair tween on pooled objects, then copies the aim settings into the strafe ones.
 * Until Reset runs, Update does nothing. After that, Update copies ranges, field of view, timings,
 * shake, recoil curves and rotation scales each frame, so edits to these fields take effect on the
 * next frame. Setting startShake triggers one shake of shakeTime length on whichever actions are
 * enabled.
 */
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using UnityEngine;

public class ShooterGameTricker : AbsGameTricker<ShooterGameTricker>
{
    /// <summary>
    /// Euler angle ranges for each camera mode, written to that action's eulerXRange and
    /// eulerYRange on every update.
    /// </summary>
    public Vector2 idleRotationX = new Vector2(0, 0);
    public Vector2 idleRotationY = new Vector2(0, 0);

    public Vector2 aimRotationX = new Vector2(0, 0);
    public Vector2 aimRotationY = new Vector2(0, 0);
    public AnimationCurve aimRecoilX;
    public AnimationCurve aimRecoilY;

    public Vector2 sniperRotationX = new Vector2(0, 0);
    public Vector2 sniperRotationY = new Vector2(0, 0);
    public AnimationCurve sniperRecoilX;
    public AnimationCurve sniperRecoilY;
    public AnimationCurve sniperAccurateX;
    public AnimationCurve sniperAccurateY;

    /// <summary>
    /// Reset overwrites the strafe range, recoil, timing and shake fields from the aim fields, so
    /// their inspector values do not survive it.
    /// </summary>
    public Vector2 strafeRotationX = new Vector2(0, 0);
    public Vector2 strafeRotationY = new Vector2(0, 0);
    public AnimationCurve strafeRecoilX;
    public AnimationCurve strafeRecoilY;

    public float idleFov = 30f;
    public float idleTime = 0.2f;
    public float idleDistance = 10f;

    public float aimFov = 30f;
    public float aimTime = 0.5f;
    public float aimRecoilStep = 0.1f;
    public float aimRecoilScale = 0.5f;

    public float sniperFov = 10f;
    public float sniperTime = 0.2f;
    public float idleInTime = 0.25f;
    public float sniperOutTime = 0.05f;
    public float sniperRecoilStep = 0.1f;
    public float sniperRecoilScale = 0.5f;
    public float sniperDistance = 0.1f;

    public float strafeFov = 30f;
    public float strafeTime = 0.5f;
    public float strafeRecoilStep = 0.1f;
    public float strafeRecoilScale = 0.5f;

    /// <summary>
    /// One-shot trigger: Update clears it after handing shakeTime to the enabled actions.
    /// </summary>
    public bool startShake;
    public float idleShake;
    public float idleShakePosition;

    public float aimShake;
    public float aimShakePosition;

    public float sniperShake;
    public float sniperShakePosition;

    public float strafeShake;
    public float strafeShakePosition;

    public float shakeTime;

    /// <summary>
    /// shakeScale multiplies every mode's shake and shake-position values, and allRotateScale
    /// multiplies every mode's rotate scale. Example: aimShake 2 with shakeScale 0.5 gives an
    /// aimAction.shake of 1.
    /// </summary>
    public float shakeScale = 1f;
    public float allRotateScale = 1f;

    public float idleRotateScale = 0.1f;
    public float idleRotateT = 0.5f;

    public float aimRotateScale = 0.1f;
    public float aimRotateT = 0.5f;

    public float sniperRotateScale = 0.1f;
    public float sniperRotateT = 0.5f;

    public float strafeRotateScale = 42f;
    public float strafeRotateT = 0.7f;

    public AnimationCurve crosshairCurve;
    public float crosshairTime = 0.5f;
    private TweenStretchRelative tsr;
    private IdleAction idleAction;
    private MovingAction movingAction;
    private AimAction aimAction;
    private SniperAction sniperAction;
    private StrafeAction strafeAction;

    public float changeLegTime = 0.4f;
    public float changeLegRotateTime = 0.3f;

    /// <summary>
    /// Stays false until Reset runs, which keeps Update from touching action references that have
    /// not been looked up yet.
    /// </summary>
    private bool update;
    public void Reset()
    {
        update = true;
		
        this.idleAction = 
            GameObjectPool.Instance.FindComponent<IdleAction>("_CameraAction");
        // The last component here whose type is not a direct subclass of IdleAction replaces the
        // first lookup result. Direct subclasses are passed over, and if nothing qualifies the
        // first result stays.
        IdleAction[] idleActions = this.idleAction.gameObject.GetComponents<IdleAction>();
        for (int i = 0; i < idleActions.Length; i++)
        {
            if (idleActions[i].GetType().BaseType != typeof(IdleAction))
            {
                this.idleAction = idleActions[i];
            }
        }

        this.movingAction =
            GameObjectPool.Instance.FindComponent<MovingAction>("_CameraAction");

        this.aimAction =
            GameObjectPool.Instance.FindComponent<AimAction>("_CameraAction");

        this.sniperAction =
            GameObjectPool.Instance.FindComponent<SniperAction>("_CameraAction");

        this.strafeAction =
            GameObjectPool.Instance.FindComponent<StrafeAction>("_CameraAction");

        this.tsr = GameObjectPool.Instance.FindComponent<TweenStretchRelative>("crosshair");

        // Strafe mode inherits the aim settings, but its field of view is fixed at 55 whatever
        // strafeFov held.
        this.strafeRotationX = aimRotationX;
        this.strafeRotationY = aimRotationY;
        this.strafeFov = 55;
        this.strafeTime = aimTime;
        this.strafeRecoilStep = aimRecoilStep;
        this.strafeRecoilScale = aimRecoilScale;
        this.strafeRecoilX = aimRecoilX;
        this.strafeRecoilY = aimRecoilY;

        this.strafeShake = aimShake;
        this.strafeShakePosition = aimShakePosition;
    }

    public override void Update()
    {
        if (update)
        {
            base.Update();
            if (startShake)
            {
                startShake = false;
                // Only enabled actions receive the shake time; disabled ones are left unchanged,
                // and the trigger is consumed either way.
                if (idleAction.enabled)
                {
                    this.idleAction.shakeTime = shakeTime;
                }
                if (aimAction.enabled)
                {
                    this.aimAction.shakeTime = shakeTime;
                }
                if (sniperAction.enabled)
                {
                    this.sniperAction.shakeTime = shakeTime;
                }
                if (strafeAction.enabled)
                {
                    this.strafeAction.shakeTime = shakeTime;
                }
            }

            idleAction.eulerXRange = idleRotationX;
            idleAction.eulerYRange = idleRotationY;

            aimAction.eulerXRange = aimRotationX;
            aimAction.eulerYRange = aimRotationY;

            sniperAction.eulerXRange = sniperRotationX;
            sniperAction.eulerYRange = sniperRotationY;

            strafeAction.eulerXRange = strafeRotationX;
            strafeAction.eulerYRange = strafeRotationY;

            // Only idle, aim and sniper get an enter time, and only idle and sniper get a
            // distance; strafe keeps whatever values it already has for these.
            idleAction.enterTime = idleTime;
            aimAction.enterTime = aimTime;
            sniperAction.enterTime = sniperTime;

            idleAction.distance = idleDistance;
            sniperAction.distance = sniperDistance;

            idleAction.shake = this.idleShake * this.shakeScale;
            aimAction.shake = this.aimShake * this.shakeScale;
            sniperAction.shake = this.sniperShake * this.shakeScale;
            strafeAction.shake = this.strafeShake * this.shakeScale;
            
            // Recoil timing goes to aim and sniper only, while the recoil curves below go to aim,
            // strafe and sniper.
            aimAction.recoilTimeStep = aimRecoilStep;
            aimAction.recoilTimeScale = aimRecoilScale;

            sniperAction.recoilTimeStep = sniperRecoilStep;
            sniperAction.recoilTimeScale = sniperRecoilScale;

            idleAction.shakePosition = this.idleShakePosition * this.shakeScale;
            aimAction.shakePosition = this.aimShakePosition * this.shakeScale;
            sniperAction.shakePosition = this.sniperShakePosition * this.shakeScale;
            strafeAction.shakePosition = this.strafeShakePosition * this.shakeScale;

            aimAction.recoilCurveX = aimRecoilX;
            aimAction.recoilCurveY = aimRecoilY;

            strafeAction.recoilCurveX = strafeRecoilX;
            strafeAction.recoilCurveY = strafeRecoilY;

            sniperAction.recoilCurveX = sniperRecoilX;
            sniperAction.recoilCurveY = sniperRecoilY;

            sniperAction.accurateCurveX = sniperAccurateX;
            sniperAction.accurateCurveY = sniperAccurateY;

            idleAction.cameraFov = idleFov;
            aimAction.cameraFov = aimFov;
            sniperAction.cameraFov = sniperFov;
            strafeAction.cameraFov = strafeFov;

            // Example: strafeRotateScale 42 with allRotateScale 1 sets strafeAction.rotateScale to
            // 42, while idle, aim and sniper default to 0.1.
            idleAction.rotateScale = this.idleRotateScale * this.allRotateScale;
            idleAction.rotateT = this.idleRotateT;

            aimAction.rotateScale = this.aimRotateScale * this.allRotateScale;
            aimAction.rotateT = this.aimRotateT;

            sniperAction.rotateScale = this.sniperRotateScale * this.allRotateScale;
            sniperAction.rotateT = this.sniperRotateT;

            strafeAction.rotateScale = this.strafeRotateScale * this.allRotateScale;
            strafeAction.rotateT = this.strafeRotateT;

            // The crosshair time is also published to a static on GameContext, and the crosshair
            // tween gets the same duration and curve.
            GameContext.sCrosshairTime = crosshairTime;
            tsr.duration = crosshairTime;
            tsr.animationCurve = crosshairCurve;
        }
    }
}
