/*
 * Drives a soldier's animation through combat. Static presets name the clips for each cover pose;
 * the soldier copies one preset into leftInfo or rightInfo and points currentAnimInfo at that
 * slot. The state coroutines (idle, stand, aim, attack, reload, show, hide, die) read their clip
 * names from currentAnimInfo, so switching presets changes every later clip at once. Moving into
 * cover runs OnGoto, then OnPreArrive, which picks the preset from the cover's animType and moves
 * the weapon into the new hand, then OnArrive, which enters Crouch. Awake must run first: it
 * gathers the skeleton bones, makes sure there is a behavior tree, spawns the hidden RPG and sets
 * the default left-crouch preset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Shooter.Messages;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Cs;
using Jalrinor.Tasks;

/// <summary>
/// Abstract, so only subclasses sit on soldiers. InitAnimInfo, SetAnimInfo and GetDieAnim are
/// virtual, so a subclass can choose other presets or death clips.
/// </summary>
public abstract class AbsSoldierController : AbsCombatantController
{
    /// <summary>
    /// Name prefix of the skeleton bones that Awake collects into bodies; every child whose name
    /// starts with it counts, at any depth.
    /// </summary>
    public const string BIP001 = "Bip001";

    /// <summary>
    /// Holds leftInfo or rightInfo itself, not a copy, so a later CopyAnim into that slot changes
    /// the clips in use at once.
    /// </summary>
    public AnimInfo currentAnimInfo;
    /// <summary>
    /// Per-soldier slots that receive preset clip names through CopyAnim. Their hand and camera
    /// transforms are never overwritten by the copy, so they must be set on the instance. Both
    /// slots must be non-null before Awake reaches InitAnimInfo.
    /// </summary>
    public AnimInfo leftInfo;
    public AnimInfo rightInfo;

    /// <summary>
    /// Spawned from a prefab in Awake and deactivated at once; nothing in this class activates it.
    /// </summary>
    public AbsWeapon rpg;

    /// <summary>
    /// 枚举动画类型
    /// </summary>
    public enum AnimType { Crouch, Stand, LeftCrouch, RightCrouch, LeftStand, RightStand }

    /// <summary>
    /// 待机动画
    /// </summary>
    public static string[] idleAnims = new string[] { "idle_01", "idle_02", "idle_03" };
    /// <summary>
    /// 站立动画
    /// </summary>
    public static string[] standAnims = new string[] { "stand_left", "stand_right" };

    /// <summary>
    /// 蹲立动画信息
    /// </summary>
    public static AnimInfo sCrouchAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "crouch_front",
        changeLegAnims = new string[] { "changeleg_right", "changeleg_right02", "changeleg_right03" },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0, 90, 0)
    };
    /// <summary>
    /// 站立动画信息
    /// </summary>
    public static AnimInfo sStandAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "crouch_front",
        changeLegAnims = new string[] { "crouch_front" },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "stand_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "stand_reload_left",
        throwAnim = "stand_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0, 0, 0)
    };
    /// <summary>
    /// 蹲靠左动画信息
    /// </summary>
    public static AnimInfo sLeftCrouchAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_left",
        showAnim = "crouch2stand_left",
        hideAnim = "crouch_front_left",
        changeLegAnims = new string[] { "changeleg_left", "changeleg_left02", "changeleg_left03" },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0, -90, 0)
    };
    /// <summary>
    /// 蹲靠右动画信息
    /// </summary>
    public static AnimInfo sRightCrouchAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_right",
        showAnim = "crouch2stand_right",
        hideAnim = "crouch_front_right",
        changeLegAnims = new string[] { "changeleg_right", "changeleg_right02", "changeleg_right03" },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "crouch_reload_right",
        throwAnim = "crouch_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0, 90, 0)
    };

    /// <summary>
    /// 蹲靠左动画信息AI
    /// </summary>
    public static AnimInfo sLeftCrouchAnimInfoAI = new AnimInfo()
    {
        shootAnim = "stand_shoot_left",
        showAnim = "crouch2stand_left",
        hideAnim = "crouch_right",
        changeLegAnims = new string[] { "changeleg_left", "changeleg_left02", "changeleg_left03" },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0, -90, 0)
    };
    /// <summary>
    /// 蹲靠右动画信息AI
    /// </summary>
    public static AnimInfo sRightCrouchAnimInfoAI = new AnimInfo()
    {
        shootAnim = "stand_shoot_right",
        showAnim = "crouch2stand_right",
        hideAnim = "crouch_left",
        changeLegAnims = new string[] { "changeleg_right", "changeleg_right02", "changeleg_right03" },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "crouch_reload_right",
        throwAnim = "crouch_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0, 90, 0)
    };

    /// <summary>
    /// 站靠左动画信息
    /// </summary>
    public static AnimInfo sLeftStandAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "stand_left",
        changeLegAnims = new string[] { "stand_left" },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "stand_shoot2change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "stand_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0, 0, 0)
    };
    /// <summary>
    /// 站靠右动画信息
    /// </summary>
    public static AnimInfo sRightStandAnimInfo = new AnimInfo()
    {
        shootAnim = "stand_shoot_right",
        showAnim = "stand_shoot_right",
        hideAnim = "stand_right",
        changeLegAnims = new string[] { "stand_right" },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "stand_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "stand_reload_right",
        throwAnim = "stand_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0, 0, 0)
    };

    public override void Awake()
    {
        base.Awake();

        // Anything already in bodies is dropped and replaced by the child transforms whose names
        // start with BIP001.
        bodies.Clear();
        foreach (var item in this.GetComponentsInChildren<Transform>())
        {
            if (item.name.StartsWith(BIP001))
            {
                bodies.Add(item);
            }
        }

        // The default soldier tree is added only if none exists, so a tree set up on the prefab or
        // by the base Awake is kept.
        if (behaviorTree == null)
        {
            behaviorTree = gameObject.AddComponent<SoldierBehaviorTree>();
        }

        // Each soldier gets its own RPG instance, deactivated together with all its children so it
        // stays hidden.
        rpg = ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Skill/WP_RPG_01");
        rpg.gameObject.SetActiveRecursively(false);
        // Runs last. If weapon is already set at this point, SetAnimInfo moves it into leftInfo's
        // hand.
        InitAnimInfo();
    }

    /// <summary>
    /// The default pose is left crouch. Both slots are filled so either side is ready, and the left
    /// one becomes current.
    /// </summary>
    public virtual void InitAnimInfo()
    {
        leftInfo.CopyAnim(sLeftCrouchAnimInfo);
        rightInfo.CopyAnim(sRightCrouchAnimInfo);
        SetAnimInfo(leftInfo);
    }

    /// <summary>
    /// Snaps the weapon into the new hand with zero local offset and rotation. If handTrans is
    /// null, Unity moves the weapon to the scene root.
    /// </summary>
    public virtual void SetAnimInfo(AnimInfo animInfo)
    {
        currentAnimInfo = animInfo;

        if (weapon != null)
        {
            weapon.transform.parent = animInfo.handTrans;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localEulerAngles = Vector3.zero;
        }
    }

    public override IEnumerator IdleC()
    {
        // Float Random.Range includes its maximum, so Length - 0.01 keeps the truncated index in
        // range: with three idle clips the roll is 0 to 2.99 and the index is 0, 1 or 2. The
        // coroutine yields one frame and ends without waiting for the clip.
        string animationName = idleAnims[(int)Random.Range(0.0f, idleAnims.Length - 0.01f)];
        combatantAnimation.CrossFade(animationName, 0.5f);
        yield return null;
    }

    public override IEnumerator StandC()
    {
        // Same index rule as IdleC: two clips give a roll of 0 to 1.99, so the index is 0 or 1.
        string animationName = standAnims[(int)Random.Range(0.0f, standAnims.Length - 0.01f)];
        combatantAnimation.CrossFade(animationName, 0.5f);
        yield return null;
    }

    public override IEnumerator CrouchC()
    {
        // Steps the nested Hide enumerator by hand and passes on each value it yields, so the
        // waits it yields still apply to the running coroutine.
        IEnumerator coroutine = Hide();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override IEnumerator ChangeC()
    {
        // Every state other than Idle, Stand or Crouch falls back to Crouch. Idle comes back as
        // Stand, not Idle.
        CombatantStateType nextState = CombatantStateType.Crouch;
        string animName = currentAnimInfo.hideChangeAnim;

        switch (CurrentEnum)
        {
            case CombatantStateType.Idle:
            case CombatantStateType.Stand:
                nextState = CombatantStateType.Stand;
                break;
            case CombatantStateType.Crouch:
                nextState = CombatantStateType.Crouch;
                break;
        }

        // The hide-change clip plays in every case, and the state changes only after the clip's
        // full length, read from the legacy Animation component.
        combatantAnimation.CrossFade(animName);

        yield return new WaitForSeconds(combatantAnimation.animation[animName].length);
        ChangeState(nextState);
    }

    public override IEnumerator AttackC()
    {
        // The shoot clip and its wait run only when entering Attack from another state; repeated
        // attacks fire at once.
        if (LastEnum != CombatantStateType.Attack)
        {
            string anim = currentAnimInfo.shootAnim;
            combatantAnimation.CrossFade(anim);
            yield return new WaitForSeconds(combatantAnimation.GetAnim(anim).length);
        }
        // Fire handles the weapon's own shot. Damage comes from a separate ray along the fire
        // point's forward axis below, so with no weapon there is neither a shot nor damage.
        if (weapon != null)
        {
            weapon.Fire(this);
        }

        AbsShooterHit hit = null;
        // Only a ray that hits something reports to GameManager, passing the target, this soldier
        // as attacker, and the hit data.
        if (weapon != null && ShooterHitHelper.Raycast(new Ray(weapon.firePosition.transform.position, weapon.firePosition.transform.forward), out hit))
        {
            GameManager.Instance.Attack(hit.gameObject, gameObject, hit);
        }
        yield return null;
    }

    public override IEnumerator AimC()
    {
        // Picks a new aim point, then holds the shoot pose for one clip length before the
        // coroutine ends.
        RandomAimPosition();
        string anim = currentAnimInfo.shootAnim;
        combatantAnimation.CrossFade(anim);
        yield return new WaitForSeconds(combatantAnimation.GetAnim(anim).length);
    }

    public override void Recoil(IWeapon weapon)
    {
        base.Recoil(weapon);
        // A fade time of 0 switches to the recoil clip at once, after the base Recoil has run.
        combatantAnimation.CrossFade(currentAnimInfo.recoilAnim, 0.0f);
    }

    public override IEnumerator Init()
    {
        // Adds nothing of its own and passes on every value the base Init yields.
        IEnumerator coroutine = base.Init();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override IEnumerator DieC(params object[] messageParams)
    {
        // Movement stops before the base death runs, so the body no longer follows its nav path
        // during the death sequence.
        running = false;
        navMeshAgent.enabled = false;

        // The base death gets no message parameters; here they serve only to choose the clip
        // below.
        IEnumerator coroutine = base.DieC();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }

        // Each of the three matched cases plays the same GetDieAnim clip.
        ShooterMessageHelper.OnType(messageParams)
            .Case<AbsCombatantController, AbsShooterHit>((item, hit) =>
            {
                combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<GrenadeItem>((grenade) =>
            {
                combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<RpgItem>((rpg) =>
            {
                combatantAnimation.CrossFade(GetDieAnim());
            });

        // Leaves the body in the scene for five seconds so the death clip can play before the
        // release.
        yield return new WaitForSeconds(5);
        recycleItem.Release();
    }

    /// <summary>
    /// Maps the clip now playing to a death clip for its pose and side. For example,
    /// "crouch_reload_right" gives "special_crouch2dead_right" and "walk" gives
    /// "special_stand2dead_front".
    /// </summary>
    public virtual string GetDieAnim()
    {
        string motion = "special_stand2dead_back";

        switch (combatantAnimation.currentAnim)
        {
            case "crouch_change_left":
            case "crouch_left":
            case "crouch_reload_left":
            case "crouch_shoot_left":
            case "crouch_throw_left":
                {
                    motion = "special_crouch2dead_left";
                }
                break;
            case "crouch_change_right":
            case "crouch_right":
            case "crouch_reload_right":
            case "crouch_shoot_right":
            case "crouch_throw_right":
                {
                    motion = "special_crouch2dead_right";
                }
                break;
            case "stand_change_left":
            case "stand_left":
            case "stand_reload_left":
            case "stand_RPG_left":
            case "stand_shoot_left":
            case "stand_throw_left":
                {
                    motion = "special_stand2dead_left";
                }
                break;
            case "stand_change_right":
            case "stand_right":
            case "stand_reload_right":
            case "stand_RPG_right":
            case "stand_shoot_right":
            case "stand_throw_right":
                {
                    motion = "special_stand2dead_right";
                }
                break;
            case "walk":
                {
                    motion = "special_stand2dead_front";
                }
                break;
            case "run2crouch_left":
            case "stand_run_left":
            case "stand_run_right":
                {
                    motion = "special_run2dead_01";
                }
                break;
            default:
                break;
        }

        // Any chosen clip without left, right or front in its name is replaced by one of four back
        // deaths. That covers the default and also "special_run2dead_01" from the running cases.
        // Random.value lies between 0 and 1, so each band is a quarter: 0.6 gives back02 and 0.1
        // gives back04.
        if (!motion.Contains("left") && !motion.Contains("right") && !motion.Contains("front"))
        {
            float value = UnityEngine.Random.value;
            if (value > 0.75f)
            {
                motion = "special_stand2dead_back";
            }
            else if (value > 0.50f)
            {
                motion = "special_stand2dead_back02";
            }
            else if (value > 0.25f)
            {
                motion = "special_stand2dead_back03";
            }
            else
            {
                motion = "special_stand2dead_back04";
            }
        }

        return motion;
    }

    public override IEnumerator ShowC(IBlindage blindage)
    {
        // Starts the show clip and ends after one frame, without waiting for the clip to finish.
        combatantAnimation.CrossFade(currentAnimInfo.showAnim);
        yield return null;
    }

    public override IEnumerator HideC(IBlindage blindage)
    {
        // The shoot pose is held for 0.3 seconds before fading to the hide clip, so every hide
        // passes through the shooting pose first.
        combatantAnimation.CrossFade(currentAnimInfo.shootAnim);
        yield return new WaitForSeconds(0.3f);
        combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
        yield return null;
    }

    public override void OnLeave(IBlindage blindage)
    {
        // A fixed clip is used whatever the current side: leaving cover always plays the
        // right-side run-out.
        combatantAnimation.CrossFade("crouch2run_right");
    }

    public override void OnGoto(IBlindage blindage)
    {
        // Going to cover always plays the left run, with a short 0.1 second fade.
        combatantAnimation.CrossFade("stand_run_left", 0.1f);
    }

    public override IEnumerator OnPreArrive(IBlindage blindage)
    {
        // The cast throws if the blindage is not an AbsBlindage, so only AbsBlindage covers can be
        // reached this way.
        AbsBlindage b = (AbsBlindage)blindage;
        // Left types fill leftInfo and right types fill rightInfo; plain Crouch and Stand also go
        // into leftInfo. The chosen slot becomes current and the weapon moves to its hand.
        switch (b.blindageInfo.animType)
        {
            case AnimType.LeftCrouch:
            case AnimType.LeftStand:
                {
                    leftInfo.CopyAnim(b.blindageInfo.animType, this);
                    SetAnimInfo(leftInfo);
                    break;
                }
            case AnimType.RightCrouch:
            case AnimType.RightStand:
                {
                    rightInfo.CopyAnim(b.blindageInfo.animType, this);
                    SetAnimInfo(rightInfo);
                    break;
                }
            default:
                {
                    leftInfo.CopyAnim(b.blindageInfo.animType, this);
                    SetAnimInfo(leftInfo);
                    break;
                }
        }

        // Picks one change-leg clip with the same index rule as IdleC: three clips give an index
        // of 0 to 2, and a one-clip array always gives 0.
        combatantAnimation.CrossFade(currentAnimInfo.changeLegAnims[(int)Random.Range(0.0f, currentAnimInfo.changeLegAnims.Length - 0.01f)]);
        // Waits changeLegTime plus 0.2 seconds, then fades into the hide pose over 0.2 seconds and
        // waits for that fade to finish.
        yield return new WaitForSeconds(ShooterGameTricker.Instance.changeLegTime + 0.2f);
        combatantAnimation.CrossFade(currentAnimInfo.hideAnim, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    public override void OnArrive(IBlindage blindage)
    {
        // Arrival always ends in Crouch, even at a standing cover.
        ChangeState(CombatantStateType.Crouch);
    }

    public override IEnumerator ReloadC(IWeapon weapon)
    {
        WeaponInfo weaponInfo = weapon.GetWeaponInfo();
        // Reload length comes from the weapon's rld value, taken as seconds, not from the clip
        // length.
        float reloadTime = weaponInfo.rld;
        combatantAnimation.CrossFade(currentAnimInfo.reloadAnim);

        yield return new WaitForSeconds(reloadTime);

        combatantAnimation.CrossFade(currentAnimInfo.shootAnim);

        // Ammo refills only after the full wait; if the coroutine is stopped mid-reload,
        // currentCart keeps its old value.
        weaponInfo.currentCart = weaponInfo.cart;
    }

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // Registers the Hitted reaction on the switch, then hands the same switch to base.Handle.
        switchMessage.Case<AbsItem, AbsShooterHit>(MessageType.Hitted,
            (item, hit) =>
            {
                // The crosshair hit marker is queued on every hit, whether the soldier is dead or
                // alive.
                TaskManager.Instance.Submit(new UICrossHairHittedTask());

                if (this.CurrentEnum != CombatantStateType.Die)
                {
                    string clipName = "hited_idle_left";

                    // While shooting or firing, the reaction is hited_shoot_left on either side.
                    // Otherwise the side in the current clip name picks the idle reaction, and any
                    // clip without "left" gets the right one; for example, "stand_reload_right"
                    // gives hited_idle_right.
                    if (combatantAnimation.currentAnim.Contains("shoot") || combatantAnimation.currentAnim.Contains("fire"))
                    {
                        if (combatantAnimation.currentAnim.Contains("left"))
                        {
                            clipName = "hited_shoot_left";
                        }
                        else
                        {
                            clipName = "hited_shoot_left";
                        }
                    }
                    else if (combatantAnimation.currentAnim.Contains("left"))
                    {
                        clipName = "hited_idle_left";
                    }
                    else
                    {
                        clipName = "hited_idle_right";
                    }

                    combatantAnimation.CrossFade(clipName, 0.1f);
                }

                // Blood spawns at the hit point even on a dead soldier, using the hit object's
                // rotation.
                EffectsManager.Instance.Effect(hit.point, hit.gameObject.transform.rotation, EffectsManager.EffectType.FX_Bloodshot_01, 0.3f);
            });

        base.Handle<T>(source, switchMessage, messages);
    }

    /// <summary>
    /// Adds a yaw to the cover's own angles: none for Crouch and Stand, -90 for left types and +90
    /// for right types. For example, a cover at yaw 30 with LeftStand gives a yaw of -60.
    /// </summary>
    public override Quaternion TargetRotation(AbsBlindage targetBlindage)
    {
        Quaternion targetRotation = new Quaternion();
        switch (targetBlindage.blindageInfo.animType)
        {
            case AnimType.Crouch:
            case AnimType.Stand:
                {
                    targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0, 0, 0));
                    break;
                }
            case AnimType.LeftCrouch:
            case AnimType.LeftStand:
                {
                    targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0, -90, 0));
                    break;
                }
            case AnimType.RightCrouch:
            case AnimType.RightStand:
                {
                    targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0, 90, 0));
                    break;
                }
            default:
                break;
        }

        return targetRotation;
    }

    /// <summary>
    /// Serializable, so Unity can show and store each soldier's slots, transforms included, in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class AnimInfo
    {
        public string shootAnim = null;
        public string showAnim = null;
        public string hideAnim = null;
        public string showChangeAnim = null;
        public string hideChangeAnim = null;
        public string[] changeLegAnims = null;
        public string recoilAnim = null;
        public string reloadAnim = null;
        public string throwAnim = null;
        public string rpgAnim = null;
        /// <summary>
        /// Per-soldier transforms that neither CopyAnim overload touches, so they survive preset
        /// changes.
        /// </summary>
        public Transform handTrans = null;
        public Transform throwHandTrans = null;
        public Transform cameraTrans = null;
        public Vector3 rotateOffset = Vector3.zero;

        public AnimInfo()
        {
        }

        /// <summary>
        /// Copies the clip names and rotateOffset field by field. changeLegAnims is copied as a
        /// reference, so the array stays shared with the preset, and editing it would change that
        /// preset for every soldier.
        /// </summary>
        public void CopyAnim(AnimInfo animInfo)
        {
            this.shootAnim = animInfo.shootAnim;
            this.showAnim = animInfo.showAnim;
            this.hideAnim = animInfo.hideAnim;
            this.showChangeAnim = animInfo.showChangeAnim;
            this.hideChangeAnim = animInfo.hideChangeAnim;
            this.changeLegAnims = animInfo.changeLegAnims;
            this.recoilAnim = animInfo.recoilAnim;
            this.reloadAnim = animInfo.reloadAnim;
            this.throwAnim = animInfo.throwAnim;
            this.rpgAnim = animInfo.rpgAnim;
            this.rotateOffset = animInfo.rotateOffset;
        }

        /// <summary>
        /// Selects the static preset for animType and copies it in; a value outside the six cases
        /// leaves the slot unchanged.
        /// </summary>
        public void CopyAnim(AnimType animType, AbsSoldierController asc)
        {
            switch (animType)
            {
                case AnimType.Stand:
                    CopyAnim(sStandAnimInfo);
                    break;
                case AnimType.Crouch:
                    CopyAnim(sCrouchAnimInfo);
                    break;
                case AnimType.LeftCrouch:
                    CopyAnim(sLeftCrouchAnimInfo);
                    break;
                case AnimType.RightCrouch:
                    CopyAnim(sRightCrouchAnimInfo);
                    break;
                case AnimType.LeftStand:
                    CopyAnim(sLeftStandAnimInfo);
                    break;
                case AnimType.RightStand:
                    CopyAnim(sRightStandAnimInfo);
                    break;
                default:
                    break;
            }
        }
    }
}
