/*
 * Runs one enemy soldier: each Unity Update feeds game time into its AIInfo triggers, and Check
 * turns any due trigger into a state request, a skill use, an event key or a release back to the
 * pool. ChangeState only writes the next state into the behavior tree input; the tree then calls
 * OnTransition and OnTick, which pick the coroutine for that state. Aiming, shooting, grenade and
 * RPG coroutines share dummyLookAt/lookAt, runningSkill, runningSkillDisposable and tmpWeapon,
 * which UseSkillCTran and DieC reset when a skill is cut short. An EnemyTag UI panel follows the
 * head bone, is refreshed in LateUpdate and is shown or hidden by aim messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Cs;
using System.Linq;
using UniRx;
using UnityEngine;
using Jalrinor.Tasks;
using Jalrinor.Shooter.Skills;
using Jalrinor.Excel;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Shooter.Messages;
using Jalrinor;
using Jalrinor.Res;

public class AISoldierController : AbsSoldierController, IAIInfo {
    /// <summary>
    /// Group of cover points (blindages) assigned to this soldier from the Inspector.
    /// </summary>
    public AbsBlindageGroup blindageGroup;
    /// <summary>
    /// Drives the weapon hand toward an aim point. It is always enabled, moved and disabled
    /// together with lookAt.
    /// </summary>
    public DummyLookAt dummyLookAt;
    public LookAt lookAt;

    [HideInInspector]
    public AbsUITag infoTag;

    [SerializeField]
    protected AIInfo aiInfo;
    public AIInfo Info
    {
        get => aiInfo;
        set => aiInfo = value;
    }

    /// <summary>
    /// Skill currently in progress. UseSkillCTran reads it to hide that skill's projector or
    /// grenade if the skill is interrupted.
    /// </summary>
    public AbsSkill runningSkill;

    /// <summary>
    /// Per-frame projector updater for the running grenade or RPG skill; disposed on normal
    /// completion or by UseSkillCTran.
    /// </summary>
    public IDisposable runningSkillDisposable;

    /// <summary>
    /// Gun held before UseRpg swapped in the RPG; UseRpg or UseSkillCTran swaps it back and clears
    /// it.
    /// </summary>
    public AbsWeapon tmpWeapon;

    static Dictionary<string, int> rr;

    public override void Start() {
        // Ticker intervals shrink as rage grows: a roll of 10 with rage 0.5 gives 10 / 0.5 = 20
        // seconds between Aim messages.
        messageTickers.AddTicker(MessageType.Aim,
            1.0f * UnityEngine.Random.Range(3.0f, 30.0f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseGrenade,
            1.0f * UnityEngine.Random.Range(10.0f, 20.0f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseRpg,
            1.0f * UnityEngine.Random.Range(10.0f, 20.0f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseHeal,
            1.0f * UnityEngine.Random.Range(10.0f, 20.0f) / characterInfo.rage);
        
        // Resetting generateTime makes trigger times count from spawn, which matters when a pooled
        // soldier is reused.
        if (Info != null) {
            Info.generateTime = 0;
            Info.CalcAI();
        }

        // Up to three skills are added, one for each configured skill id that resolves to a
        // SkillInfo row; an id with no row adds nothing.
        var skill1Info = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_1);
        if (skill1Info != null) {
            var skill = AbsSkill.CreateSkill(skill1Info);
            AddSkill(skill);
        }

        var skill2Info = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_2);
        if (skill2Info != null) {
            var skill = AbsSkill.CreateSkill(skill2Info);
            AddSkill(skill);
        }

        var skill3Info = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_3);
        if (skill3Info != null) {
            var skill = AbsSkill.CreateSkill(skill3Info);
            AddSkill(skill);
        }
        // Current HP is read from the "HP" value registered on the base controller.
        characterInfo.currentHp = Get<int>("HP");

        int missionType = GameManager.Instance.playingSceneParam.missionInfo.type;
        // The panel is cloned from a pooled template and placed under the template's own parent so
        // that it shares the same UI root.
        var template = GameObjectPool.Instance.Find(SysInfoManager.IsSysLevelHigh ? "enemy_info_02panel" : "enemy_info_01panel");
        var tagObj = UnityEngine.Object.Instantiate(template) as GameObject;
        tagObj.transform.parent = template.transform.parent;
        tagObj.transform.eulerAngles = Vector3.zero;
        tagObj.transform.localScale = Vector3.one;
        tagObj.GetComponent<UIAnchor>().enabled = true;
        // The first flag is true only in a sniper mission when none of the listed GameContext
        // usage counters or flags are set; the second flag is true for every sniper mission.
        infoTag = new EnemyTag(this, Camera.main, transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/UITag"),
            tagObj, characterInfo, Info,
            missionType == MissionInfo.TYPE_SNIPER && !GameContext.Instance.og_assault_used && !GameContext.Instance.og_sniper_used && GameContext.Instance.og_bomber_used <= 0 && !(GameContext.Instance.og_grenade_used > 0),
            missionType == MissionInfo.TYPE_SNIPER);

        // TNT carriers show their panel from the start instead of waiting for an Aimed message.
        if ("TNT".Equals(aiInfo.tag)) {
            infoTag.Enabled = true;
        }
        

        // Registered before base.Start so that "ATK" is ready when the base setup runs.
        valueDict.Register<int>("ATK", () => characterInfo.atk);
        
        base.Start();
        // Attaches the current weapon to the right hand; SetAnimInfo also calls ChangeWeapon.
        SetAnimInfo(rightInfo);
        

        // Split on an empty string yields one empty entry, and the IsNullOrEmpty check below skips
        // it.
        var ms = characterInfo.mask_list.Split(',');
        if (ms.Length > 0) {
            // The float range [0, Length - 0.1] cast to int gives every index once: with three
            // entries, 2.95 becomes 2.
            var m = ms[(int)UnityEngine.Random.Range(0, ms.Length - .1f)];
            var maskBone = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
            if (!string.IsNullOrEmpty(m) && !m.Contains("none")) {
                var r = $"Prefabs/Enemy/mask/{m}";
                var gmask = Jalrinor.Res.ResManager.Instantiate(r) as GameObject;
                gmask.transform.parent = maskBone;
                gmask.transform.localPosition = Vector3.zero;
                gmask.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// -1 means the raycast mask has not been built yet; GetAimHit builds it on first use and keeps
    /// it for every soldier.
    /// </summary>
    static int layerMask = -1;

    public override void Update () {
        base.Update ();
        // Check runs after base.Update, so triggers see the state as this frame's base update left
        // it.
        Check();
    }

    public virtual void LateUpdate() {
        if (infoTag != null) {
            // Runs in LateUpdate, after all Update calls, so the panel tracks the head bone after
            // this frame's movement.
            infoTag.Update();
        }
    }

    public override void OnDestroy () {
        if (infoTag != null) {
            infoTag.OnDestroy();
        }
    }


    public override void ChangeState(CombatantStateType itemStateType, params object[] messages) {
        // A request is dropped once Die is the last, current or pending state, so nothing can pull
        // a dying soldier out of death.
        if (behaviorTree != null && behaviorTree.input != null
            && behaviorTree.input.LastEnum != CombatantStateType.Die
            && behaviorTree.input.CurrentEnum != CombatantStateType.Die
            && behaviorTree.input.NextEnum != CombatantStateType.Die) {
            behaviorTree.input.NextEnum = itemStateType;
            behaviorTree.input.messages = messages;
        }
    }
    

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages) {
        switchMessage
            .Case<AbsCombatantController, AbsShooterHit>(MessageType.Damaged, (item, hit) => {
            })
            .Case<bool>(MessageType.Aimed, () => {
                // In sniper missions any living aimed soldier shows its panel. In other missions a
                // scannable tag shows only while the sniper camera action is active, and a
                // non-scannable one shows whenever the soldier is alive.
                int missionType = GameManager.Instance.playingSceneParam.missionInfo.type;
                if (missionType == MissionInfo.TYPE_SNIPER) {
                    if (infoTag != null && CurrentEnum != CombatantStateType.Die) {
                        infoTag.Enabled = true;
                    }
                } else {
                    if (infoTag != null) {
                        if (infoTag is EnemyTag && ((EnemyTag)infoTag).isScannable && SingletonScript<CameraAction>.Instance.IsCameraAction(typeof(SniperAction))  && CurrentEnum != CombatantStateType.Die) {
                            infoTag.Enabled = true;
                        } else if (infoTag is EnemyTag && !((EnemyTag)infoTag).isScannable && CurrentEnum != CombatantStateType.Die) {
                            infoTag.Enabled = true;
                        }
                    }
                }
                // Forwards the Aimed event to this soldier's tickers and answers true to the
                // sender.
                messageTickers.Trigger(MessageType.Aimed);
                return true;
            })
            .Case(MessageType.UnAimed, () => {
                if (infoTag != null) {
                    infoTag.Enabled = false;
                }
            })
            .Case<bool>(MessageType.AimedExtra, () => {
                // Answers false, so extra aim requests are declined.
                return false;
            })
            .Case(MessageType.Warning, () => {
                // Only a patrolling soldier reacts. It stops being scannable, marks itself warned
                // so warningTime starts counting, and after a random delay of 0 to 1 seconds
                // restarts in Goto toward the blindage at the nearest mission point.
                if (CurrentEnum == CombatantStateType.Patrol) {
                    ((EnemyTag)infoTag).isScannable = false;
                    Info.isWarned = true;
                    SingletonScript<Handler>.Instance.HandleDelay((message) => {
                        var mp = SingletonScript<MissionTerrain>.Instance.FindNearest(gameObject);
                        RestartWithState(CombatantStateType.Goto, mp.GetComponent<AbsBlindage>());
                    }, UnityEngine.Random.value);
                }
            })
            .Case<bool>(MessageType.IsTarget, () => {
                // Answers true only for soldiers whose AI tag is "Target"; after DieC clears
                // aiInfo the answer is false.
                if (aiInfo != null && "Target".Equals(aiInfo.tag)) {
                    return true;
                }
                return false;
            })
            ;
        base.Handle(source, switchMessage, messages);
    }


	public override IEnumerator OnTick (CombatantStateType stateType, ItemInput<CombatantStateType> input) {
        IEnumerator coroutine = null;
	    // A TNT carrier only handles Goto, Idle, Init, Die and TNT, with no fallback to base;
	    // other states leave coroutine null and the tick yields a single null.
	    if ("TNT".Equals(aiInfo.tag)) {
            switch (stateType) {
                case CombatantStateType.Goto:
                    // Goto runs only when its first message is a blindage; otherwise the state
                    // does nothing.
                    if (input.messages != null && input.messages.Length >= 1 && input.messages[0] is AbsBlindage) {
                        coroutine = GotoC((AbsBlindage)input.messages[0]);
                    }
                    break;
                case CombatantStateType.Idle:
                    coroutine = IdleC();
                    break;
                case CombatantStateType.Init:
                    coroutine = Init();
                    break;
                case CombatantStateType.Die:
                    coroutine = DieC(input.messages);
                    break;
                case CombatantStateType.TNT:
                    coroutine = TNTC();
                    break;
            }
        } else {
            switch (stateType) {
                case CombatantStateType.Patrol:
                    coroutine = PatrolC();
                    break;
                case CombatantStateType.Idle1:
                    coroutine = Idle1C();
                    break;
            }
            // States not handled here fall back to the base controller's coroutines.
            if (coroutine == null) {
                coroutine = base.OnTick(stateType, input);
            }
        }
        if (coroutine != null) {
            // onItemEvent fires once per tick before the state's coroutine starts, and only when
            // there is a coroutine to run.
            if (onItemEvent != null) {
                onItemEvent(this, stateType);
            }
            // The inner coroutine is stepped by hand so the behavior tree sees each of its yields
            // as this tick's own.
            while (coroutine.MoveNext()) {
                yield return coroutine.Current;
            }
        } else {
            yield return null;
        }
    }


    public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input) {
        IEnumerator coroutine = null;
        switch (stateType) {
            case CombatantStateType.Attack:
                // Leaving Attack or Aim both release the aim rig and the sniper laser through the
                // same cleanup.
                coroutine = AttackCTran();
                break;
            case CombatantStateType.Aim:
                coroutine = AttackCTran();
                break;
            case CombatantStateType.UseSkill:
                coroutine = UseSkillCTran();
                break;
        }
        if (coroutine != null) {
            while (coroutine.MoveNext()) {
                yield return coroutine.Current;
            }
        } else {
            yield return null;
        }
    }


    public override void ChangeWeapon(IWeapon theWeapon) {
        // A null weapon is ignored, so callers may pass tmpWeapon even when nothing was stored.
        if (theWeapon != null) {
            if (weapon != null) {
                weapon.gameObject.SetActiveRecursively(false);
            }
            weapon = theWeapon as AbsWeapon;
            // The weapon is parented to the hand of the current anim info, which is why
            // SetAnimInfo calls this after switching sides.
            weapon.gameObject.transform.parent = currentAnimInfo.handTrans;
            weapon.gameObject.transform.localPosition = Vector3.zero;
            weapon.gameObject.transform.localEulerAngles = Vector3.zero;
            weapon.gameObject.SetActiveRecursively(true);
            // Speed = clip length / fire interval, so one recoil plays within one shot: a 0.5 s
            // clip with a 0.25 s interval plays at speed 2. The cast assumes the weapon is an
            // AbsGun.
            combatantAnimation.animation[currentAnimInfo.recoilAnim].speed = combatantAnimation.animation[currentAnimInfo.recoilAnim].length / ((AbsGun)weapon).Interval;
                dummyLookAt.childTrans = currentAnimInfo.handTrans;
        }
    }

    public override IEnumerator AimC () {
        // A random 0 to 1 second delay keeps a squad from aiming in the same frame.
        yield return new WaitForSeconds(UnityEngine.Random.value);
        RandomAimPosition();
        var anim = currentAnimInfo.shootAnim;
        combatantAnimation.CrossFade(anim);
        yield return new WaitForSeconds(.2f);
        dummyLookAt.enabled = true;
        lookAt.enabled = true;
        // Each frame closes 30% of the gap, so a 1-unit gap falls under 0.03 after about ten
        // frames (0.7^10 ≈ 0.028).
        while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > .03f) {
            dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), .3f);
            lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), .3f);
            yield return null;
        }
        // Subtracts the 0.2 seconds already waited, so the wait ends when the shoot clip finishes,
        // followed by a 1 to 3 second pause.
        yield return new WaitForSeconds(combatantAnimation.GetAnim(anim).length - .2f);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
    }

    public override IEnumerator AttackC () {
        dummyLookAt.enabled = true;
        lookAt.enabled = true;
        while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > .03f) {
            dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), .3f);
            lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), .3f);
            yield return null;
        }
        // Fires at least once. Firing repeats while ammo remains and either count has reached cart
        // × rage or a roll beats 0.9 − rage; with cart 30 and rage 0.5 every shot from the
        // fifteenth on repeats, and earlier shots repeat 60% of the time.
        if (weapon != null) {
            int count = 0;
            do {
                var c = weapon.Use(this);
                while (c.MoveNext()) {
                    yield return c.Current;
                }
                count++;
            } while (weapon.CartEnough() && (count >= weapon.weaponInfo.cart / (1f / characterInfo.rage) || UnityEngine.Random.value > .9f - characterInfo.rage));
        }
        // Holds aim briefly before releasing the look-at rig and turning off any sniper laser.
        yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 1f));
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        if (weapon is SniperGun) {
            SniperGun gun = (SniperGun)weapon;
            if (gun.laserLine != null) {
                gun.laserLine.enabled = false;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Transition cleanup for Attack and Aim: an aim that was cut short would otherwise leave the
    /// rig driving the arm and the laser showing.
    /// </summary>
    public virtual IEnumerator AttackCTran() {
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        if (weapon is SniperGun) {
            SniperGun gun = (SniperGun)weapon;
            if (gun.laserLine != null) {
                gun.laserLine.enabled = false;
            }
        }
        yield return null;
    }

    public virtual IEnumerator PatrolC() {
        // Patrols between the current blindage and the one at the nearest mission point. Each lap
        // walks to whichever of the two it is not at, then waits 3 to 10 seconds; the loop only
        // ends when the tree stops the coroutine.
        var mp = SingletonScript<MissionTerrain>.Instance.FindNearest(blindage.gameObject);
        var a = blindage;
        var b = mp.GetComponent<AbsBlindage>();
        while (true) {
            // blindage is reassigned inside WalkTo, so this comparison flips the destination after
            // each arrival.
            var tb = blindage == a ? b : a;
            var c = WalkTo(tb);
            if (c != null) {
                while (c.MoveNext()) {
                    yield return c.Current;
                }
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        }
    }

    /// <summary>
    /// Repeats the base idle with 3 to 10 second pauses until the state changes.
    /// </summary>
    public virtual IEnumerator Idle1C() {
        while (true) {
            var c = IdleC();
            if (c != null) {
                while (c.MoveNext()) {
                    yield return c.Current;
                }
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        }
    }

    public virtual IEnumerator TNTC() {
        combatantAnimation.CrossFade("TNT_idle_left", .1f);
        // Starts a 15-second countdown on the panel, waits it out, then clears the countdown,
        // plays the blast sound, sends Explode to the player's input controller, spawns smoke and
        // raises the "TNT" event key.
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, true, 15));
        yield return new WaitForSeconds(15);
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, false, 15));
        Singleton<TaskManager>.Instance.Submit(new SoundEffectTask("fx_explode2", gameObject.transform.position, false));
        SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);
        SingletonScript<EffectsManager>.Instance.Effect(selfTransform.position, selfTransform.rotation, EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, 4f);
        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "TNT", "TNT", this);
    }

    public override void Damage(IWeapon w) {
        AbsShooterHit hit = null;
        // A hit lands only if the muzzle ray hits something and a roll is at most rage, so rage
        // acts as the hit chance: at 0.3 about three shots in ten deal damage.
        if (GetAimHit(out hit) && UnityEngine.Random.value <= characterInfo.rage) {
            //扣血
            SingletonScript<GameManager>.Instance.Attack(hit.gameObject, gameObject, hit);
        }
	}

    public override IEnumerator DieC(params object[] messageParams) {
        // Runs skill cleanup first so that a grenade or RPG in progress releases its projector and
        // restores its gun.
        StartCoroutine(UseSkillCTran());
        dummyLookAt.enabled = false;
        lookAt.enabled = false;

        Drop();
        if (blindage != null) {
            blindage.OnLeave(this);
        }
        running = false;
        navMeshAgent.enabled = false;
        for (int i = 0; i < skills.Count; i++) {
            skills[i].Stop();
        }
        // Turns to face the player's controller, with y flattened so the body stays level.
        var v = ((AbsCombatantController)SingletonScript<GameManager>.Instance.inputController).transform.position;
        v.y = 0;
        transform.LookAt(v);
        // Every kind of kill currently plays the same death animation.
        ShooterMessageHelper.OnType(messageParams)
            .Case<AbsCombatantController, AbsShooterHit>((item, hit) => {
                combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<GrenadeItem>(grenade => {
                combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<RpgItem>(rpg => {
                combatantAnimation.CrossFade(GetDieAnim());
            }).Default(() => {
                combatantAnimation.CrossFade(GetDieAnim());
            });
        if (SysInfoManager.IsSysLevelHigh) {
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_dead" + UnityEngine.Random.Range(2, 7), false);
        }
        
        // Target and Hostage deaths publish their own event keys for mission logic.
        if (aiInfo != null && "Target".Equals(aiInfo.tag)) {
            Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "Target", "Target", this);
        }
        if (aiInfo != null && "Hostage".Equals(aiInfo.tag)) {
            Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "Hostage", "Hostage", this);
        }
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, false, 15));
        // The body stays visible for 5 seconds before its weapons, hand objects and cover are
        // cleared and the object goes back to the pool.
        yield return new WaitForSeconds(5);
        // Clearing aiInfo stops Check and makes tag checks false if the pooled object is updated
        // before reuse.
        aiInfo = null;
        for (int i = 0; i < weapons.Count; i++) {
            UnityEngine.Object.Destroy(weapons[i].gameObject);
        }
        weapon = null;
        weapons.Clear();
        if (blindage != null) {
            blindage.OnLeave(this);
            blindage.CurrentShirker = null;
            blindage = null;
        }
        for (int i = leftInfo.handTrans.childCount - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(leftInfo.handTrans.GetChild(i).gameObject);
        }
        for (int i = rightInfo.handTrans.childCount - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(rightInfo.handTrans.GetChild(i).gameObject);
        }
        recycleItem.Release();
    }


    public override void Restart() {
        // The RPG model is hidden again on restart, since UseRpg may have left it active.
        base.Restart();
        if (rpg != null) {
            rpg.gameObject.SetActiveRecursively(false);
        }
    }




    bool GetAimHit(out AbsShooterHit hit) {
        // Built once and shared by all instances through the static field; the ray ignores the
        // listed layers, including the soldiers' own layer.
        if (layerMask == -1) {
            layerMask = LayerHelper.ExceptLayer(LayerMask.NameToLayer("Enermy"), LayerMask.NameToLayer("DummyLookAt"), LayerMask.NameToLayer("IK"), LayerMask.NameToLayer("Bullet"));
        }
        // Casts from the weapon's muzzle along its forward axis, up to 999 units.
        Ray r = new Ray(weapon.firePosition.transform.position, weapon.firePosition.transform.forward);
        return ShooterHitHelper.Raycast(r, out hit, 999.0f, layerMask);
    }

	#region skill

    public override bool IsSkillAvailable(int index) {
        // Skills stay locked until every scripted trigger has fired; a soldier without AIInfo goes
        // straight to the base check.
        if (Info != null && !Info.IsAllTriggered()) {
            return false;
        }
        return base.IsSkillAvailable(index);
    }

	public override IEnumerator UseSkillC (AbsSkill skill) {
        // On lower system levels the skill coroutine yields nothing, so no skill plays.
        if (SysInfoManager.IsSysLevelHigh) {
            dummyLookAt.enabled = false;
            lookAt.enabled = false;
            // Picks the coroutine by skill type; an unmatched type leaves it null and the skill
            // yields a single null.
            var c = ShooterMessageHelper.OnTypeC(skill)
                .Case<GrenadeSkill>(UseGrenade)
                .Case<HealSkill>(UseHeal)
                .Case<RpgSkill>(UseRpg)
                .coroutine;
            if (c != null) {
                while (c.MoveNext()) {
                    yield return c.Current;
                }
            } else {
                yield return null;
            }
        }
	}

    /// <summary>
    /// Cleanup when UseSkill ends or is interrupted (also started from DieC). It restores the saved
    /// gun, stops the projector updater, and hides the projector and hand grenade of whichever
    /// skill was running.
    /// </summary>
    public virtual IEnumerator UseSkillCTran() {
        if (tmpWeapon != null) {
            ChangeWeapon(tmpWeapon);
            tmpWeapon = null;
        }
        if (runningSkillDisposable != null) {
            runningSkillDisposable.Dispose();
            runningSkillDisposable = null;
        }
        ShooterMessageHelper.OnType(new object[] { runningSkill })
            .Case<GrenadeSkill>(theSkill => {
                theSkill.EnableProjector(false);
                theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            })
            .Case<RpgSkill>(theSkill => {
                theSkill.EnableProjector(false);
            });
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        // Yields the tree's SKIP marker.
        yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
    }

    IEnumerator UseGrenade(GrenadeSkill theSkill) {
        // Without an aim target the grenade is not thrown and only runningSkill is cleared.
        if (aimTrans != null) {
            // Warns the target first; soldiers that receive Warning while patrolling move to
            // cover.
            SingletonScript<GameManager>.Instance.Handle(this, Target, MessageType.Warning, theSkill);
            combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
            runningSkill = theSkill;
            // The landing point is stored before RandomAimPosition picks a new aim, so the
            // projector and throw keep the original point.
            var d = GetAimPosition();
            RandomAimPosition();
            theSkill.EnableProjector(true);
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, true);
            theSkill.InitProjector(d);
            theSkill.UpdateProjector(d);
            // Refreshes the projector every frame until disposed; the handle is kept so that
            // UseSkillCTran can stop it if the skill is cut short.
            var cd = Observable.EveryUpdate().Subscribe(_ => {
                theSkill.UpdateProjector(d);
            });
            runningSkillDisposable = cd;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_grenade", false);
            // Wind-up is 3 − rage seconds: rage 0.5 waits 2.5 seconds before the throw.
            yield return new WaitForSeconds(3 - characterInfo.rage * 1f);
            theSkill.srcPosition = currentAnimInfo.throwHandTrans.position;
            theSkill.dstPosition = d;
            combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
            // The hand grenade is hidden 0.3 seconds into the throw animation, when the skill's
            // own projectile starts.
            yield return new WaitForSeconds(.3f);
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            theSkill.Start();
            yield return new WaitForSeconds(3f);
            cd.Dispose();
            runningSkillDisposable = null;
            theSkill.EnableProjector(false);
            runningSkill = null;
        } else {
            runningSkill = null;
            yield return null;
        }
    }

    /// <summary>
    /// Heal targets this soldier and finishes at once, so runningSkill is set only for the length
    /// of the call.
    /// </summary>
    IEnumerator UseHeal(HealSkill theSkill) {
        runningSkill = theSkill;
        theSkill.target = this;
        theSkill.Start();
        runningSkill = null;
        yield return null;
    }

    IEnumerator UseRpg(RpgSkill theSkill) {
        if (aimTrans != null) {
            SingletonScript<GameManager>.Instance.Handle(this, Target, MessageType.Warning, theSkill);
            runningSkill = theSkill;
            var d = GetAimPosition();
            // The current gun is saved so that it can be swapped back after firing; an equipped
            // RPG is not saved over it.
            if (!(weapon is Rpg)) {
                tmpWeapon = weapon;
            }
            RandomAimPosition();
            ChangeWeapon(rpg);
            combatantAnimation.CrossFade(currentAnimInfo.rpgAnim);
            dummyLookAt.enabled = true;
            lookAt.enabled = true;
            // Turns toward the aim point 30% per frame, as in AimC, before the lock-on projector
            // appears.
            while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > .03f) {
                dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), .3f);
                lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), .3f);
                yield return null;
            }
            yield return new WaitForSeconds(.3f);
            theSkill.EnableProjector(true);
            theSkill.InitProjector(d);
            theSkill.UpdateProjector(d);
            var cd = Observable.EveryUpdate().Subscribe(_ => {
                theSkill.UpdateProjector(d);
            });
            runningSkillDisposable = cd;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_rpg", false);
            // Lock-on lasts 3 − rage seconds before the missile fires from the RPG's muzzle at the
            // stored point.
            yield return new WaitForSeconds(3 - characterInfo.rage * 1f);
            theSkill.target = d;
            theSkill.firePosition = rpg.firePosition;
            theSkill.missile = ((Rpg)rpg).missile;
            theSkill.Start();
            yield return new WaitForSeconds(3f);
            theSkill.EnableProjector(false);
            cd.Dispose();
            runningSkillDisposable = null;
            // Swaps the saved gun back in; if nothing was saved, ChangeWeapon ignores the null and
            // the RPG stays equipped.
            ChangeWeapon(tmpWeapon);
            runningSkill = null;
            dummyLookAt.enabled = false;
            lookAt.enabled = false;
        } else {
            runningSkill = null;
            yield return null;
        }
    }

    #endregion

    public virtual void Check() {
        // Dead soldiers and soldiers without AIInfo run no triggers. warningTime only grows after
        // a Warning message, while generateTime grows from spawn, both in game time.
        if (Info != null && CurrentEnum != CombatantStateType.Die) {
            if (Info.isWarned) {
                Info.warningTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;
            }
            Info.generateTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;
            // Only the trigger NextTrigger returns is handled each frame; it is marked triggered
            // so it does not fire again.
            var trigger = Info.NextTrigger();
            if (trigger != null) {
                switch (trigger.actionName) {
                    // Disappear and Disappear_failed publish their name as an event, leave cover
                    // and return the soldier to the pool without a death.
                    case "Disappear":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", trigger.actionName);
                        if (CurrentBlindage != null) {
                            CurrentBlindage.OnLeave(this);
                            CurrentBlindage = null;
                        }
                        recycleItem.Release();
                        break;
                    case "Disappear_failed":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", trigger.actionName);
                        if (CurrentBlindage != null) {
                            CurrentBlindage.OnLeave(this);
                            CurrentBlindage = null;
                        }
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
                    case "GrenadeSkill":
                        // Resets the commander's ticker and locker and this soldier's ticker for
                        // the skill message, tags the tree input with it, then requests UseSkill
                        // with the matching skill.
                        commander.messageTickers.ResetTicker(MessageType.UseGrenade);
                        commander.messagelockers.ResetTicker(MessageType.UseGrenade);
                        messageTickers.ResetTicker(MessageType.UseGrenade);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseGrenade };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<GrenadeSkill>());
                        break;
                    case "HealSkill":
                        commander.messageTickers.ResetTicker(MessageType.UseHeal);
                        commander.messagelockers.ResetTicker(MessageType.UseHeal);
                        messageTickers.ResetTicker(MessageType.UseHeal);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseHeal };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<HealSkill>());
                        break;
                    case "RpgSkill":
                        commander.messageTickers.ResetTicker(MessageType.UseRpg);
                        commander.messagelockers.ResetTicker(MessageType.UseRpg);
                        messageTickers.ResetTicker(MessageType.UseRpg);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseRpg };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<RpgSkill>());
                        break;
                    case "Gen":
                        trigger.triggered = true;
                        // Publishes this soldier's character id under "carrier_gen".
                        Singleton<GameContext>.Instance.SetKv<string>("carrier_gen", aiInfo.character_id);
                        break;
                    case "TNT":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.TNT);
                        break;
                    default:
                        // Any other action names a mission point to move to. If its blindage is
                        // taken by someone else the trigger stays unfired, so Check retries on the
                        // next frame.
                        var mp = SingletonScript<MissionTerrain>.Instance.FindMissionPoint(trigger.actionName);
                        var blindage = mp.GetComponent<AbsBlindage>();
                        if (blindage != null) {
                            if (blindage.IsAvailable || blindage.CurrentShirker == this) {
                                trigger.triggered = true;
                                ChangeState(CombatantStateType.Goto, blindage);
                            }
                        }
                        break;
                }
            }
        }
    }

    public override void SetAnimInfo(AnimInfo animInfo) {
        base.SetAnimInfo(animInfo);
        // Re-attaches the current weapon to the new anim info's hand and adjusts its recoil speed.
        ChangeWeapon(weapon);
    }


    public virtual IEnumerator WalkTo(IBlindage targetBlindage) {
        // An unavailable or null target skips the walk and yields a single null.
        if (targetBlindage != null && targetBlindage.IsAvailable) {
            // Leaves the old cover before reserving the new one, so a soldier holds at most one
            // blindage.
            if (blindage != null) {
                blindage.onItemEvent -= OnBlindageEvent;
                blindage.OnLeave(this);
            }
            targetBlindage.OnPreArrive(this);
            ((AbsBlindage)targetBlindage).onItemEvent -= OnBlindageEvent;
            var targetTableBlindage = (AbsBlindage)targetBlindage;
            blindage = targetTableBlindage;
            // Walks at speed 1; GotoC sets 4 for running.
            navMeshAgent.speed = 1;
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(targetTableBlindage.shirkerPosition.position);
            // Waits a frame and 0.2 seconds so the agent has a path before remainingDistance is
            // read.
            yield return null;
            yield return new WaitForSeconds(.2f);
            // Keeps walking while more than 0.1 units remain, and stops early if the target or the
            // transform is destroyed.
            while (targetTableBlindage != null && selfTransform != null && (navMeshAgent.remainingDistance > .1f && (navMeshAgent.remainingDistance == Mathf.Infinity || (navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete || navMeshAgent.remainingDistance > .1f)))) {
                targetBlindage.OnGoto(this);
                combatantAnimation.CrossFade("walk");
                yield return null;
            }
            if (targetBlindage != null) {
                targetBlindage.OnArrive(this);
            }
            var t = TargetRotation(targetTableBlindage);
            // Turns toward the blindage's facing until within 5 degrees; the step uses the shared
            // leg turn time.
            while (selfTransform != null && targetTableBlindage != null && Quaternion.Angle(selfTransform.rotation, t) > 5) {
                selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, t, Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime);
                yield return null;
            }
            SetAnimInfo(rightInfo);
            // Range(0, 8.99) cast to int picks one of the nine idles, indices 0 to 8.
            combatantAnimation.CrossFade(sIdles[(int)UnityEngine.Random.Range(0, sIdles.Length - .01f)], .5f);
        }
        yield return null;
    }

    public virtual void OnWalkTo(IBlindage targetBlindage) {
    }

    public override void OnGoto(IBlindage blindage) {
        // TNT carriers use their own run animation while moving to cover.
        if (Info.tag.Equals("TNT")) {
            combatantAnimation.CrossFade("TNT_run_left", .1f);
        } else {
            combatantAnimation.CrossFade("stand_run_left", .1f);
        }
    }

    static string[] sIdles = new string[] {
        "idle_01", "idle_02", "idle_03", "idle_04", "idle_05", "idle_06", "idle_07", "idle_08", "idle_09"
    };
    
    public override IEnumerator GotoC(IBlindage targetBlindage) {
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        // Runs at speed 4, then copies the anim info's rotate offset onto lookAt so that aiming
        // from the new cover lines up.
        navMeshAgent.speed = 4;
        var c = base.GotoC(targetBlindage);
        while (c.MoveNext()) {
            yield return c.Current;
        }
        lookAt.rotateOffset = currentAnimInfo.rotateOffset;
    }
}
