/*
 * Runs an AI-controlled vehicle that drives between cover points on a nav mesh, fires its weapon
 * and launches skills, mainly a telegraphed RPG strike. Start schedules message tickers scaled by
 * rage, loads up to three skills from data tables, reads HP, builds an on-screen enemy tag and
 * creates a missile object for RPG launches. Each frame, Check advances the AIInfo timers and acts
 * on the next trigger, marking it triggered and queuing a state through ChangeState. The behaviour
 * tree then runs OnTick and OnTransition, which dispatch to the coroutines here. runningSkill and
 * runningSkillDisposable let UseSkillCTran, which also runs on death, stop an RPG projector that
 * UseRpg started.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.Shooter.Messages;
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UniRx;
using Jalrinor.Shooter.Skills;
using System.Collections.Generic;
using Jalrinor.Tasks;
using Jalrinor.Res;

public class AICarrierController : AbsCarrierController, IAIInfo
{
    /// <summary>
    /// Created in Start; Handle shows or hides it on aim messages, LateUpdate refreshes it and
    /// OnDestroy tears it down.
    /// </summary>
    [HideInInspector]
    public AbsUITag infoTag;

    public AbsBlindageGroup blindageGroup;
    public Transform weaponTrans;
    /// <summary>
    /// One instance per carrier, created in Start and parked at (0, -1, 0); every RpgSkill launch
    /// from UseRpg is handed this same object.
    /// </summary>
    GameObject missile;

    /// <summary>
    /// Optional: when null, Check does nothing, IsSkillAvailable falls back to the base rule and
    /// the Target checks are false.
    /// </summary>
    [SerializeField]
    protected AIInfo aiInfo;

    public AIInfo Info
    {
        get { return aiInfo; }
        set { aiInfo = value; }
    }

    /// <summary>
    /// Set by UseRpg for the length of a launch so UseSkillCTran can find the skill and hide its
    /// projector.
    /// </summary>
    public AbsSkill runningSkill;

    /// <summary>
    /// Per-frame projector update subscription; disposing it stops the target marker from being
    /// refreshed.
    /// </summary>
    public IDisposable runningSkillDisposable;

    public override void Start()
    {
        // Each interval is random seconds divided by rage, so higher rage means shorter intervals;
        // e.g. a roll of 4 with rage 0.5 gives 8 seconds for Aim.
        messageTickers.AddTicker(MessageType.Aim, 1f * UnityEngine.Random.Range(3f, 6f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseGrenade, 1f * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseRpg, 1f * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseHeal, 1f * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);

        if (Info != null)
        {
            // Resetting generateTime makes time-based triggers count from this carrier's start;
            // Check advances it each frame.
            Info.generateTime = 0f;
            Info.CalcAI();
        }

        // Each of the three skill slots is optional: a lookup that returns null leaves that slot
        // empty.
        var skillInfo1 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_1);
        if (skillInfo1 != null)
        {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo1);
            AddSkill(skill);
        }

        var skillInfo2 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_2);
        if (skillInfo2 != null)
        {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo2);
            AddSkill(skill);
        }

        var skillInfo3 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_3);
        if (skillInfo3 != null)
        {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo3);
            AddSkill(skill);
        }

        characterInfo.currentHp = Get<int>("HP");

        var missionType = SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type;

        // The template depends on the system level; the clone keeps the template's parent so it
        // sits in the same UI hierarchy, with rotation and scale reset.
        var template = GameObjectPool.Instance.Find(SysInfoManager.IsSysLevelHigh ? "enemy_info_02panel" : "enemy_info_01panel");
        var tagObj = Instantiate(template) as GameObject;
        tagObj.transform.parent = template.transform.parent;
        tagObj.transform.eulerAngles = Vector3.zero;
        tagObj.transform.localScale = Vector3.one;
        tagObj.GetComponent<UIAnchor>().enabled = true;
        // The first flag is true only in sniper missions where GameContext records no assault,
        // sniper, bomber or grenade use; the second is true in every sniper mission.
        infoTag = new EnemyTag(this, Camera.main, transform.Find("UITag"), tagObj,
            characterInfo, Info, missionType == MissionInfo.TYPE_SNIPER && !Singleton<GameContext>.Instance.og_assault_used && !Singleton<GameContext>.Instance.og_sniper_used && Singleton<GameContext>.Instance.og_bomber_used <= 0 &&
            !(Singleton<GameContext>.Instance.og_grenade_used > 0), missionType == MissionInfo.TYPE_SNIPER);


        // Registered as a callback, so every ATK read returns the current characterInfo.atk rather
        // than a value captured here.
        valueDict.Register("ATK", () =>
        {
            return characterInfo.atk;
        });

        missile = ResManager.Instantiate("Prefabs/Skill/WP_RPG_missle") as GameObject;
        missile.gameObject.transform.position = new Vector3(0, -1, 0);

        // The base start runs last, after tickers, skills and values are registered.
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        Check();
    }

    /// <summary>
    /// Runs after Update, so the tag is refreshed after this frame's movement.
    /// </summary>
    void LateUpdate()
    {
        if (infoTag != null) infoTag.Update();

    }

    public override void OnDestroy()
    {
        if (infoTag != null) infoTag.OnDestroy();
    }


    /// <summary>
    /// Once Die is the last, current or next state, requests are dropped so no trigger can pull the
    /// carrier out of dying; otherwise only NextEnum and messages are set and the behaviour tree
    /// applies them later.
    /// </summary>
    public override void ChangeState(CombatantStateType itemStateType, params object[] messages)
    {
        if (behaviorTree != null && behaviorTree.input != null && behaviorTree.input.LastEnum != CombatantStateType.Die &&
            behaviorTree.input.CurrentEnum != CombatantStateType.Die && behaviorTree.input.NextEnum != CombatantStateType.Die)
        {
            behaviorTree.input.NextEnum = itemStateType;
            behaviorTree.input.messages = messages;
        }
    }


    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // Aimed shows the tag and fires the Aimed ticker, UnAimed hides it, AimedExtra always
        // answers false and IsTarget answers whether aiInfo.tag is "Target"; other messages go on
        // to the base handler.
        switchMessage
            .Case<bool>(MessageType.Aimed, () =>
            {
                var missionType = SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type;
                switch (missionType)
                {
                    // In sniper missions a scannable EnemyTag appears only while the sniper camera
                    // action is running, a non-scannable one always appears, and any other tag
                    // type stays hidden.
                    case MissionInfo.TYPE_SNIPER:
                        if (infoTag != null)
                        {
                            if (infoTag is EnemyTag && ((EnemyTag)infoTag).isScannable &&
                                SingletonScript<CameraAction>.Instance.IsCameraAction(typeof(SniperAction)))
                            {
                                infoTag.Enabled = true;
                            }
                            else if (infoTag is EnemyTag && !((EnemyTag)infoTag).isScannable)
                            {
                                infoTag.Enabled = true;
                            }
                        }
                        break;
                    default:
                        if (infoTag != null) infoTag.Enabled = true;
                        break;
                }


                messageTickers.Trigger(MessageType.Aimed);

                return true;
            })

            .Case(MessageType.UnAimed, () =>
            {
                if (infoTag != null) infoTag.Enabled = false;
            })

            .Case<bool>(MessageType.AimedExtra, () =>
            {
                return false;
            })

            .Case<bool>(MessageType.IsTarget, () =>
            {
                return (aiInfo != null && "Target".Equals(aiInfo.tag));
            });

        base.Handle(source, switchMessage, messages);
    }

    /// <summary>
    /// UseSkill expects the skill in messages[0], which Check supplies through ChangeState; states
    /// not handled here fall back to the base, and onItemEvent fires only when some coroutine
    /// exists.
    /// </summary>
    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input)
    {
        IEnumerator coroutine = null;
        switch (stateType)
        {
            case CombatantStateType.Patrol:
                coroutine = PatrolC();
                break;
            case CombatantStateType.UseSkill:
                coroutine = UseSkillC(((AbsSkill)input.messages[0]));
                break;
        }
        if (coroutine == null)
        {
            coroutine = base.OnTick(stateType, input);
        }

        if (coroutine != null)
        {
            if (onItemEvent != null) onItemEvent(this, stateType);
            // Steps the inner coroutine by hand so each of its yields passes through this
            // enumerator to the caller.
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
        else
            yield return null;
    }

    /// <summary>
    /// Cleanup for leaving a state: UseSkill's transition stops the RPG projector, while Attack's
    /// only waits a frame.
    /// </summary>
    public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input)
    {
        IEnumerator coroutine = null;
        switch (stateType)
        {
            case CombatantStateType.Attack:
                coroutine = AttackCTran();
                break;
            case CombatantStateType.UseSkill:
                coroutine = UseSkillCTran();
                break;
        }

        if (coroutine != null)
        {
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
        else
            yield return null;
    }


    /// <summary>
    /// Weapon changes are ignored, so the carrier keeps the weapon it started with.
    /// </summary>
    public override void ChangeWeapon(IWeapon weapon)
    {
        return;
    }

    /// <summary>
    /// After each use, firing repeats while ammo remains and a roll beats 1 - rage: rage 0.7 gives
    /// about a 70% chance to fire again, rage 0 fires exactly once.
    /// </summary>
    public override IEnumerator AttackC()
    {
        RandomAimPosition();
        weaponTrans.LookAt(GetAimPosition());
        if (weapon != null)
        {
            do
            {
                IEnumerator coroutine = weapon.Use(this);
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
            }
            while (weapon.CartEnough() && UnityEngine.Random.value > (1 - characterInfo.rage));
        }
        yield return null;

    }

    public virtual IEnumerator AttackCTran()
    {
        yield return null;
    }

    /// <summary>
    /// Alternates forever between the starting cover and the mission point nearest it, pausing 3 to
    /// 10 seconds after each walk; needs blindage set on entry.
    /// </summary>
    public virtual IEnumerator PatrolC()
    {
        MissionPoint mp = SingletonScript<MissionTerrain>.Instance.FindNearest(blindage.gameObject);
        AbsBlindage ba = blindage;
        AbsBlindage bb = mp.GetComponent<AbsBlindage>();
        while (true)
        {
            // WalkTo only moves blindage when the target is available, so an occupied target is
            // simply tried again after the pause.
            AbsBlindage tb = blindage == ba ? bb : ba;
            IEnumerator coroutine = WalkTo(tb);
            if (coroutine != null)
            {
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        }
    }

    /// <summary>
    /// The weapon argument is not used: a ray from this carrier's fire position decides the hit,
    /// and only an actual hit reaches GameManager.Attack.
    /// </summary>
    public override void Damage(IWeapon w)
    {
        AbsShooterHit hit = null;
        if (GetAimHit(out hit))
        {
            SingletonScript<GameManager>.Instance.Attack(hit.gameObject, gameObject, hit);
        }
    }

    public override IEnumerator DieC(params object[] messageParams)
    {
        // Started as its own coroutine so any RPG projector is switched off at once instead of
        // waiting on this sequence.
        StartCoroutine(UseSkillCTran());
        SingletonScript<ShooterSoundManager>.Instance.StopEffect(CarrierSound());
        running = false;
        navMeshAgent.enabled = false;
        // Destroying the carrier tagged "Target" reports "Target" through tmp_event_trigger.
        if (aiInfo != null && "Target".Equals(aiInfo.tag))
        {
            Singleton<GameContext>.Instance.SetKv("tmp_event_trigger", "Target");
        }
        SingletonScript<EffectsManager>.Instance.Effect(selfTransform.position, selfTransform.rotation, EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, 4f);
        SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);
        Singleton<TaskManager>.Instance.Submit(new SoundEffectTask("fx_explode2", gameObject.transform.position));
        // The carrier's mesh is hidden and a wreck parented to it takes its place for five seconds
        // before the carrier leaves its cover and is returned through recycleItem.
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        GameObject destroyed = ResManager.Instantiate<GameObject>("Prefabs/Enemy/carrier_destroyed");
        destroyed.transform.parent = transform;
        destroyed.transform.position = gameObject.transform.position;
        destroyed.transform.rotation = gameObject.transform.rotation;
        yield return new WaitForSeconds(5f);
        Destroy(destroyed);
        if (blindage != null)
        {
            blindage.OnLeave(this);
            blindage = null;
        }
        recycleItem.Release();
    }
    /// <summary>
    /// Shared by all carriers: -1 marks "not built yet", so the mask is computed on the first
    /// raycast and reused afterwards.
    /// </summary>
    private static int layerMask = -1;
    private bool GetAimHit(out AbsShooterHit hit)
    {
        if (layerMask == -1)
        {
            layerMask = LayerHelper.ExceptLayer(LayerMask.NameToLayer("Enermy"), LayerMask.NameToLayer("DummyLookAt"), LayerMask.NameToLayer("IK"), LayerMask.NameToLayer("Bullet"));
        }
        // Casts along the fire position's forward axis with a reach of 999 units, skipping the
        // layers excluded above.
        Ray ray = new Ray(weapon.firePosition.transform.position, weapon.firePosition.transform.forward);
        return ShooterHitHelper.Raycast(ray, out hit, 999F, layerMask);
    }

    /// <summary>
    /// While Info.IsAllTriggered() is false, no skill is reported available; with no aiInfo the
    /// base rule decides.
    /// </summary>
    public override bool IsSkillAvailable(int index)
    {
        if (Info != null && !Info.IsAllTriggered())
        {
            return false;
        }
        return base.IsSkillAvailable(index);
    }

    /// <summary>
    /// On a low system level this coroutine ends without doing anything; otherwise it dispatches on
    /// the skill's runtime type, and an unmatched type yields a single null.
    /// </summary>
    public override IEnumerator UseSkillC(AbsSkill skill)
    {
        if (SysInfoManager.IsSysLevelHigh)
        {

            var ie = ShooterMessageHelper.OnTypeC(skill).Case<GrenadeSkill>(UseGrenade).Case<HealSkill>(UseHeal).Case<RpgSkill>(UseRpg).coroutine;
            if (ie != null)
            {
                while (ie.MoveNext())
                {
                    yield return ie.Current;
                }
            }
            else
                yield return null;
        }
    }

    /// <summary>
    /// Disposes the projector subscription and nulls it, then hides the projector when runningSkill
    /// is a grenade or RPG skill.
    /// </summary>
    public virtual IEnumerator UseSkillCTran()
    {
        if (runningSkillDisposable != null)
        {
            runningSkillDisposable.Dispose();
            runningSkillDisposable = null;
        }
        ShooterMessageHelper.OnType(runningSkill).Case<GrenadeSkill>((theSkill) =>
        {
            theSkill.EnableProjector(false);
        }).Case<RpgSkill>((theSkill) =>
        {
            theSkill.EnableProjector(false);
        });
        yield return null;
    }

    private IEnumerator UseGrenade(GrenadeSkill theSkill)
    {

        yield return null;
    }

    private IEnumerator UseHeal(HealSkill theSkill)
    {
        // Healing targets the carrier itself and starts at once.
        theSkill.target = this;
        theSkill.Start();
        yield return null;
    }
    /// <summary>
    /// Sequence: warn the target, wait 0.3 s, show the projector, keep it on the captured point
    /// each frame, play the sound, wait 3 - rage seconds, fire, wait 3 s, then clear the shared
    /// state; e.g. rage 0.5 gives 2.5 s between sound and launch.
    /// </summary>
    private IEnumerator UseRpg(RpgSkill theSkill)
    {
        if (aimTrans != null)
        {
            SingletonScript<GameManager>.Instance.Handle(this, Target, MessageType.Warning, theSkill);

            runningSkill = theSkill;

            // The point is read before RandomAimPosition rerolls the aim, so the missile lands
            // where the marker was drawn while later shots use a new point.
            Vector3 position = GetAimPosition();

            RandomAimPosition();


            yield return new WaitForSeconds(0.3f);
            theSkill.EnableProjector(true);
            theSkill.InitProjector(position);
            var cd = Observable.EveryUpdate().Subscribe(_ =>
            {
                theSkill.UpdateProjector(position);
            });
            // Stored so UseSkillCTran, on a transition or death, can stop the marker before this
            // coroutine reaches its own Dispose.
            runningSkillDisposable = cd;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_rpg", false);
            yield return new WaitForSeconds(3f - (characterInfo.rage * 1f));
            theSkill.target = position;
            theSkill.firePosition = weapon.firePosition;
            theSkill.missile = missile;
            theSkill.Start();
            yield return new WaitForSeconds(3f);
            cd.Dispose();
            runningSkillDisposable = null;
            runningSkill = null;
        }
        else
        {
            // Without an aim transform nothing is launched and the shared skill reference is
            // cleared.
            runningSkill = null;
            yield return null;
        }
    }

    /// <summary>
    /// Runs on game delta time: warningTime grows only while warned, generateTime always, and at
    /// most one trigger is handled per frame.
    /// </summary>
    public virtual void Check()
    {
        if (Info != null && CurrentEnum != CombatantStateType.Die)
        {
            if (Info.isWarned)
            {
                Info.warningTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;
            }
            Info.generateTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;

            AIInfo.AbsAITrigger trigger = Info.NextTrigger();
            if (trigger != null)
            {
                switch (trigger.actionName)
                {
                    // Both Disappear actions publish their name through tmp_event_trigger and
                    // return the carrier to its pool without the death sequence.
                    case "Disappear":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv("tmp_event_trigger", trigger.actionName);
                        recycleItem.Release();
                        break;
                    case "Disappear_failed":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv("tmp_event_trigger", trigger.actionName);
                        recycleItem.Release();
                        break;
                    case "Patrol":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.Patrol);
                        break;
                    case "Idle":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.Idle1);
                        break;
                    case "Boss":
                        trigger.triggered = true;
                        Singleton<TaskManager>.Instance.Submit(new UIBossComingTask());
                        break;
                    // Skill triggers tag the input with the matching ticker message and pass the
                    // skill as messages[0], which OnTick hands to UseSkillC.
                    case "GrenadeSkill":
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseGrenade };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<GrenadeSkill>());
                        break;
                    case "HealSkill":
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseHeal };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<HealSkill>());
                        break;
                    case "RpgSkill":
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseRpg };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<RpgSkill>());
                        break;
                    case "Gen":
                        trigger.triggered = true;
                        // Publishes this carrier's AI ID under carrier_gen.
                        Singleton<GameContext>.Instance.SetKv("carrier_gen", aiInfo.ID);
                        break;
                    default:
                        // Any other action name is looked up as a mission point; the trigger is
                        // marked only when that cover is available, so it is retried every frame
                        // until it frees up.
                        MissionPoint mp = SingletonScript<MissionTerrain>.Instance.FindMissionPoint(trigger.actionName);
                        AbsBlindage b = mp.GetComponent<AbsBlindage>();
                        if (b != null && b.IsAvailable)
                        {
                            trigger.triggered = true;
                            ChangeState(CombatantStateType.Goto, b);
                        }
                        break;
                }
            }
        }


    }

    /// <summary>
    /// Leaves the current cover, claims the target and drives there on the nav mesh; the loop stops
    /// once 3 units or less remain, the state leaves Goto, or running is cleared as DieC does.
    /// </summary>
    public override IEnumerator GotoC(IBlindage targetBlindage)
    {
        running = true;
        if (targetBlindage != null && targetBlindage.IsAvailable)
        {
            if (blindage != null)
            {
                blindage.onItemEvent -= OnBlindageEvent;
                blindage.OnLeave(this);
                OnLeave(blindage);
            }

            targetBlindage.OnPreArrive(this);
            ((AbsBlindage)targetBlindage).onItemEvent -= OnBlindageEvent;
            var temp = (AbsBlindage)targetBlindage;
            blindage = temp;
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(temp.shirkerPosition.position);
            // One frame plus 0.2 s lets the agent build a path before remainingDistance is first
            // read.
            yield return null;
            yield return new WaitForSeconds(0.2f);
            while (running && IsGoto(CurrentEnum) && temp != null && selfTransform != null &&
              navMeshAgent.remainingDistance > 3f &&
              (navMeshAgent.remainingDistance == float.PositiveInfinity || navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete ||
                 navMeshAgent.remainingDistance > 0.1f))
            {

                // The engine sound is replayed only while the game is not paused.
                if (Time.timeScale > 0)
                {
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect(CarrierSound(), false);
                }
                targetBlindage.OnGoto(this);

                OnGoto(targetBlindage);
                yield return null;
            }

            // Arrival order: the cover's OnArrive, then this carrier's OnPreArrive coroutine, then
            // OnArrive, then the engine sound stops.
            if (targetBlindage != null)
            {
                targetBlindage.OnArrive(this);
            }
            IEnumerator coroutine = OnPreArrive(targetBlindage);
            if (coroutine != null)
            {
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
            }
            OnArrive(targetBlindage);


            SingletonScript<ShooterSoundManager>.Instance.StopEffect(CarrierSound());
        }
        // Cleared even when the target was unavailable and nothing moved.
        running = false;
        yield return null;
    }

    /// <summary>
    /// The slower patrol move used by PatrolC: speed 1, walk animation, arrival within 0.1 units,
    /// then a turn toward the cover; unlike GotoC it checks neither state nor running and calls
    /// none of the carrier's own leave or arrive hooks.
    /// </summary>
    public virtual IEnumerator WalkTo(IBlindage targetBlindage)
    {
        if (targetBlindage != null && targetBlindage.IsAvailable)
        {
            if (blindage != null)
            {
                blindage.onItemEvent -= OnBlindageEvent;
                blindage.OnLeave(this);
            }

            ((AbsBlindage)targetBlindage).onItemEvent -= OnBlindageEvent;

            var temp = (AbsBlindage)targetBlindage;
            blindage = temp;
            navMeshAgent.speed = 1;
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(temp.shirkerPosition.position);
            yield return null;
            yield return new WaitForSeconds(0.2f);
            while (temp != null && selfTransform != null && (
              navMeshAgent.remainingDistance > 0.1f &&
              (navMeshAgent.remainingDistance == float.PositiveInfinity || navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete ||
                 navMeshAgent.remainingDistance > 0.1f)))
            {
                targetBlindage.OnGoto(this);
                combatantAnimation.CrossFade("walk");
                yield return null;
            }

            if (targetBlindage != null)
            {
                targetBlindage.OnArrive(this);
            }

            var targetRotation = TargetRotation(temp);
            while (selfTransform != null && temp != null && Quaternion.Angle(selfTransform.rotation, targetRotation) > 5f)
            {
                // Eases toward the cover's rotation by deltaTime / changeLegRotateTime each frame
                // until within 5 degrees.
                selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, targetRotation, Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime);
                yield return null;
            }

            combatantAnimation.CrossFade("idle_01");
        }
        yield return null;
    }


    public virtual void OnWalkTo(IBlindage targetBlindage)
    {

    }

    public override IEnumerator ReloadC(IWeapon weapon)
    {
        // Reloading refills the clip to 300 at once, with no delay.
        weapon.GetWeaponInfo().currentCart = 300;
        yield return null;
    }


    /// <summary>
    /// Sound name used to start and stop the engine loop; subclasses can override it.
    /// </summary>
    public virtual string CarrierSound()
    {
        return "fx_vehicle";
    }
}
