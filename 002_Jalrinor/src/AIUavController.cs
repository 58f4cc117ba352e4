/*
 * Drives a flying UAV enemy. Before attacking, it turns the parent of its animation toward the aim
 * point. It flies to a cover point with a NavMeshAgent and turns to that cover's facing. On death
 * it plays explosion effects, hides its meshes and releases itself. Coroutines wrap the base
 * versions by stepping their enumerators by hand. The shared state is origPosition, tmpTrans,
 * blindage and the running flag, which GotoC's loops check and DieC clears.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;
using Jalrinor.Tasks;
public class AIUavController : AICarrierController
{
    /// <summary>
    /// Scratch transform created in Awake; AttackC places it on the animation's parent and points
    /// it at the aim to read off a target rotation without moving the model.
    /// </summary>
    public Transform tmpTrans;
    public Animation uavAnimation;
    /// <summary>
    /// Local position of the animation's parent, taken in Awake and again at each attack, and put
    /// back after the attack and by AttackCTran.
    /// </summary>
    private Vector3 origPosition;

    public AIUavController()
        : base()
    {
    }

    public override void Awake()
    {
        base.Awake();

        origPosition = uavAnimation.transform.parent.localPosition;

        // Awake must run before AttackC, which dereferences tmpTrans.
        tmpTrans = new GameObject("tmpTrans").transform;
    }

    public override IEnumerator CrouchC()
    {
        uavAnimation.CrossFade("u_idle_01", 0.1f);

        yield return null;
    }
    public override IEnumerator AttackC()
    {
        origPosition = uavAnimation.transform.parent.localPosition;
        tmpTrans.position = uavAnimation.transform.parent.position;
        tmpTrans.rotation = uavAnimation.transform.parent.rotation;
        tmpTrans.LookAt(GetAimPosition());
        var targetRotation = tmpTrans.rotation;
        // With deltaTime 0.02 and changeLegRotateTime 0.2, t is 0.1, so each frame closes about a
        // tenth of the remaining angle until it is within 5 degrees.
        while (Quaternion.Angle(uavAnimation.transform.parent.rotation,targetRotation) > 5)
        {
            uavAnimation.transform.parent.rotation = Quaternion.Lerp(uavAnimation.transform.parent.rotation,targetRotation,Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime);

            yield return null;
        }
        // Snaps the last few degrees so the attack fires exactly at the aim.
        uavAnimation.transform.parent.LookAt(GetAimPosition());

        // The base enumerator is stepped here so its yields pass through and the pose reset below
        // runs only after it finishes.
        var coroutine = base.AttackC();
        uavAnimation.CrossFade("u_attack_01", 0.1f);
        while (coroutine.MoveNext()) yield return coroutine.Current;
        uavAnimation.transform.parent.localPosition = origPosition;
        uavAnimation.transform.parent.localEulerAngles = Vector3.zero;
    }

    public override IEnumerator AttackCTran()
    {
        // Resets the turned pose before the base transition runs.
        uavAnimation.transform.parent.localPosition = origPosition;
        uavAnimation.transform.parent.localEulerAngles = Vector3.zero;
         var coroutine =   base.AttackCTran();
         while (coroutine.MoveNext()) yield return coroutine.Current;
    }
    /// <summary>
    /// Called every frame of GotoC's travel loop; no per-frame work for the UAV.
    /// </summary>
    public override void OnGoto(IBlindage blindage)
    {
    }


    public override IEnumerator GotoC(IBlindage targetBlindage)
    {

        SingletonScript<ShooterSoundManager>.Instance.PlayEffect(CarrierSound(), false);
        // The loops below stop once running is cleared, which DieC does.
        running = true;
        if (targetBlindage != null && targetBlindage.IsAvailable)
        {
            // Leaves the old cover and unhooks its event before claiming the new one.
            if (blindage != null)
            {
                blindage.onItemEvent -= OnBlindageEvent;
                blindage.OnLeave(this);
                OnLeave(blindage);
            }
            targetBlindage.OnPreArrive(this);
            ((AbsBlindage)targetBlindage).onItemEvent -= OnBlindageEvent;
            var absBlindage = (AbsBlindage)targetBlindage;
            blindage = absBlindage;
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(absBlindage.shirkerPosition.position);
            uavAnimation.CrossFade("u_fly_01", 0.1f);
            yield return null;
            yield return new WaitForSeconds(0.2f);
            // Keeps flying while more than 3 units remain and the state is still a goto. It also
            // stops if the agent, cover or transform goes away.
            while (running && IsGoto(CurrentEnum) && absBlindage != null && selfTransform != null && (navMeshAgent.remainingDistance > 3f && (navMeshAgent.remainingDistance == Mathf.Infinity || navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete || navMeshAgent.remainingDistance > 0.1f)))
            {
                targetBlindage.OnGoto(this);
                OnGoto(targetBlindage);

                yield return null;
            }
            // After arriving, it turns the body to the cover's rotation until it is within 5
            // degrees.
            var targetRotation = TargetRotation(absBlindage);
            while (running && IsGoto(CurrentEnum) && selfTransform != null && absBlindage != null && Quaternion.Angle(selfTransform.rotation, targetRotation) > 5)
            {
                selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, targetRotation, Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime);

                yield return null;
            }
            if (targetBlindage != null)
            {
                targetBlindage.OnArrive(this);
            }
            // OnPreArrive may return null, so it is only stepped when present.
            var coroutine = OnPreArrive(targetBlindage);
            if (coroutine != null)
            {
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
            }
            OnArrive(targetBlindage);
        }
        // Also reached when the target cover is null or unavailable, after only the sound has
        // played.
        running = false;
        yield return null;
    }

    public override IEnumerator DieC(params object[] messageParams)
    {
        StartCoroutine(UseSkillCTran());

        running = false;
        navMeshAgent.enabled = false;
        // Only units tagged "Target" write the event key, which other code can react to.
        if (aiInfo != null && "Target".Equals(aiInfo.tag))
        {
            Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "Target");
        }
        SingletonScript<EffectsManager>.Instance.Effect(selfTransform.position, selfTransform.rotation, EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, 4f);
     SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);
     Singleton<TaskManager>.Instance.Submit(new SoundEffectTask("fx_explode2", gameObject.transform.position, false));

        SingletonScript<ShooterSoundManager>.Instance.StopEffect(CarrierSound());
        // Renderers are hidden, not destroyed, so the object disappears while the explosion plays.
        // After 0.5 s it leaves its cover and is released through recycleItem.
        var mrs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrs.Length; i++)
        {
            mrs[i].enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        if (blindage != null)
        {
            blindage.OnLeave(this);
             
            this.blindage = null;
        }
        this.recycleItem.Release();
    }

    public override string CarrierSound()
    {
        return "fx_uav";
    }
}
