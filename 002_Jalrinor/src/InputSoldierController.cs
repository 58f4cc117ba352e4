/*
 * Runs the player-controlled soldier in a cover shooter. Drag input turns the camera. Awake builds
 * two weapons and up to three skill slots, and the base controller calls this class's coroutines
 * (attack, reload, weapon swap, show and hide from cover, skills, death) by combatant state.
 * Aiming relies on a static, throttled raycast from a fixed screen point whose result is cached in
 * static fields, so every instance shares it; Update, damage, trajectory checks and skills all
 * read that cache. Most visible effects go out as tasks submitted to the task manager or as
 * switches between idle, aim and sniper camera actions. The transition coroutines undo side
 * effects such as the attack flag, the reload bar and skill projectors when a state is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;
using UniRx;
using UnityEngine;
using Jalrinor;

    public class InputSoldierController : AbsSoldierController, IInputController, Jalrinor.Shooter.Messages.IMessageHandler, Jalrinor.Shooter.Skills.ISkillUser
    {
        #region InputController回调接口
        public virtual bool CanDrag
        {
            get
            {
                return canDrag;
            }
            set
            {
                canDrag = value;
            }
        }

        /// <summary>
        /// Each axis is handled only when its delta is at least 1 pixel in either direction, so
        /// sub-pixel jitter is dropped. The divisor is dpi*1.5 when Screen.dpi is known and 200
        /// otherwise. For example, at dpi 320 the divisor is 480, so a 96-pixel drag right yields a
        /// yaw of 0.2, and a 48-pixel drag up yields a pitch of -0.1 because vertical drag is
        /// inverted. The lerp factor 1 applies the rotation in full.
        /// </summary>
        public void OnDrag(GameObject go, Vector2 delta)
        {
            // A paused game (timeScale 0) ignores drags entirely.
            if (Time.timeScale <= 0)
            {
                return;
            }
            if (!CanDrag)
            {
                return;
            }
            if (delta.x >= 1)
            {
                Rotate(new Vector3(0,delta.x / (dpi>0?dpi*1.5f:200), 0),1);
            }
            if (delta.y >= 1)
            {
                Rotate(new Vector3(delta.y * -1 / (dpi>0?dpi*1.5f:200), 0, 0),1);
            }
            if (delta.x <= -1)
            {
                Rotate(new Vector3(0, delta.x / (dpi>0?dpi*1.5f:200), 0), 1);
            }
            if (delta.y <= -1)
            {
                Rotate(new Vector3(delta.y * -1 / (dpi > 0 ? dpi * 1.5f : 200), 0, 0), 1);
            }
        }

        #endregion InputController回调接口

        #region ISoldierController回调接口
        /// <summary>
        /// Reparents the held weapon to the new hand transform and zeroes its local pose, so the
        /// gun follows the new animation set. The camera also receives the same anim info.
        /// </summary>
        public override void SetAnimInfo(AnimInfo animInfo)
        {
            base.SetAnimInfo(animInfo);
            if (weapon != null)
            {
                weapon.transform.parent = animInfo.handTrans;
                weapon.transform.localPosition = Vector3.zero;
                weapon.transform.localEulerAngles = Vector3.zero;
            }
            CameraAction.Instance.SetAnimInfo(animInfo);
        }

        void SetCurrentAction(ICameraAction cameraAction, params object[] messages)
        {

        }

        void Rotate(Vector3 offset, float t)
        {
            CameraAction.Instance.Rotate(offset, t);
        }

        /// <summary>
        /// The offset is rotated by the main camera's local rotation, so it is relative to the
        /// view; with t = 1 the lerp jumps the full distance in one call.
        /// </summary>
        void Move(Vector3 offset, float t)
        {
            transform.position = Vector3.Lerp(transform.position, transform.position + Camera.mainCamera.transform.localRotation * offset, t);
            animation.CrossFade("stand_run_left");
        }
        #endregion ISoldierController回调接口

        #region 本对象方法
        public InputSoldierController()
        {
        }

        /// <summary>
        /// Setup happens in two phases. The bone list, event hook and weapon ids are fixed
        /// synchronously here. Everything that needs both weapons runs later, inside the nested
        /// creation callbacks.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            // Replaces whatever the base filled into bodies with exactly three child transforms
            // found by path; a Find that misses adds null.
            bodies.Clear();
            bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));
            bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head"));
            onItemEvent += OnCombatantEvent;
            string weapon1Id = Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon1;
            string weapon2Id = Jalrinor.Cs.Singleton<GameContext>.Instance.player_weapon2;
            PlayingSceneParam playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
            // A mission's support weapon replaces a slot only when the mission is not yet tried,
            // the types match and its power is strictly higher. Slot 1 is checked first, so a
            // support weapon that beats both slots replaces slot 1. Example: slot 1 is of the same
            // type with power 10 and the support has power 12, so slot 1 becomes the support.
            if (playingSceneParam.missionInfo.isTried == false && string.IsNullOrEmpty(playingSceneParam.missionInfo.support) == false)
            {
                WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(playingSceneParam.missionInfo.support);
                if (weaponInfo.type == ShooterData.Instance.Weapon1().type && weaponInfo.power > ShooterData.Instance.Weapon1().power)
                {
                    weapon1Id = playingSceneParam.missionInfo.support;
                }
                else if (weaponInfo.type == ShooterData.Instance.Weapon2().type && weaponInfo.power > ShooterData.Instance.Weapon2().power)
                {
                    weapon2Id = playingSceneParam.missionInfo.support;
                }
 
            }
            // The second weapon is created only inside the first weapon's callback, and all
            // dependent setup sits in the innermost callback. Skills, HP, the player tag, camp
            // registration, gun icons and POWER therefore exist only after both callbacks have
            // fired.
            AbsWeapon.CreateWeapon(weapon1Id, (weapon1) =>
            {
                AddWeapon(weapon1);
                AbsWeapon.CreateWeapon(weapon2Id, (weapon2) =>
                {
                    AddWeapon(weapon2);
                    // ChangeWeapon parks the previously held weapon on weaponBack, so equipping
                    // weapon2 and then weapon1 leaves weapon1 in hand and weapon2 parked, when
                    // weaponBack is set.
                    ChangeWeapon(weapon2);
                    ChangeWeapon(weapon1);

                    // Slot order matters: TriggerSkill, IsSkillAvailable and UseSkillC map skill
                    // index 0, 1, 2 to these three calls and to the UseSkill1..3 tickers.
                    SetSkill(Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill1, "war_01_item_01", "war_01_item_ring_01", Jalrinor.Shooter.Messages.MessageType.UseSkill1);
                    SetSkill(Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill2, "war_01_item_02", "war_01_item_ring_02", Jalrinor.Shooter.Messages.MessageType.UseSkill2);
                    SetSkill(Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill3, "war_01_item_03", "war_01_item_ring_03", Jalrinor.Shooter.Messages.MessageType.UseSkill3);
                    // Any exception while creating or starting the extra skill is swallowed, so
                    // the remaining setup still runs.
                    try
                    {
                        if (string.IsNullOrEmpty(Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill_extra) == false)
                        {
                            extraSkill = AbsSkill.CreateSkill(Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill_extra);
                            if (extraSkill != null)
                            {
                                extraSkill.user = this;
                                extraSkill.Start();
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    // Maximum HP comes from the game context; current HP is read through the value
                    // lookup under the key HP.
                    characterInfo.hp = Jalrinor.Cs.Singleton<GameContext>.Instance.player_hp;
                    characterInfo.currentHp = Get<int>("HP");

                    this.playerTag = new PlayerTag(this, characterInfo);
                    playerTag.Enabled = true;
                    GameCommander.Instance.FindCampCommander(camp).AddCombatant(this);
                    // Sends the icons of both weapon slots to the UI, the first slot first.
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerUpdateGun(weapons[0].weaponInfo.icon_id, weapons[1].weaponInfo.icon_id));
                    UpdateCart();
                    // POWER is registered as a function, so it is recomputed on every read.
                    // Example: powers 10 and 12 give 22.
                    valueDict.Register<int>("POWER", () =>
                                                         {
                                                             return weapon1.weaponInfo.power + weapon2.weaponInfo.power;
                                                         });
                });
            });
            // Screen.dpi reports 0 when unknown; OnDrag handles that case with its fixed divisor
            // of 200.
            dpi = Screen.dpi;
        }

        /// <summary>
        /// Does nothing when the skill id has no SkillInfo, which leaves that slot without a skill
        /// or ticker. Otherwise it creates the skill, registers a cooldown ticker of skillInfo.cold
        /// under the slot's message, and binds the slot's progress widget to a polling function.
        /// </summary>
        private void SetSkill(string skillId, string iconName, string progressName, MessageType skillMessage)
        {
            SkillInfo skillInfo = ShooterData.Instance.GetDataItem<SkillInfo>(skillId);
            if (skillInfo != null)
            {
                AbsSkill skill = AbsSkill.CreateSkill(skillInfo);
                AbsSkill.SetSkillIcon(skillInfo, iconName);
                AddSkill(skill);
                messageTickers.AddTicker(skillMessage, skillInfo.cold);
                var itemInfo = ShooterData.Instance.GetItemInfo(skillInfo.ID);
                FuncData<float> data = new FuncData<float>();
                UISprite icon = GameObjectPool.Instance.FindComponent<UISprite>(iconName);
                UISprite progress = GameObjectPool.Instance.FindComponent<UISprite>(progressName);
                // Runs each time the progress widget reads its data. The icon and ring are fully
                // opaque only when the cooldown is complete (value >= 1) and at least one item
                // remains; otherwise both are at half alpha. Example: a value of 0.4 shows a 40%
                // bar at alpha 0.5.
                data.func = () =>
                {
                    float value = messageTickers.CountDownPercent(skillMessage);
                    if (value >= 1 && itemInfo.count > 0)
                    {
                        icon.alpha = 1;
                        progress.alpha = 1;
                    }
                    else
                    {
                        icon.alpha = 0.5f;
                        progress.alpha = 0.5f;
                    }
                    return value;
                };
                GameObjectPool.Instance.FindComponent<FuncProgress>(progressName).theData = data;
            }
        }

        /// <summary>
        /// Registers with the commander component found under the name _GameCommander, in addition
        /// to the camp registration done in Awake. It then places the soldier at the player start
        /// and enters Goto toward the default blindage, so play begins by moving into the first
        /// cover.
        /// </summary>
        public override void Start()
        {
            base.Start();
            GameObjectPool.Instance.FindComponent<PlayerCampCommader>("_GameCommander").AddCombatant(this);
            transform.position = PlayerBlindageGroup.Instance.playerStart.position;
            blindage = PlayerBlindageGroup.Instance.defaultBlindage;
            ChangeState(CombatantStateType.Goto, blindage);
        }

        /// <summary>
        /// Per-frame aim feedback. A hit on an item sends Aimed to that item. A hit with an extra
        /// hit sends AimedExtra to the extra hit's item, while oldAimItem still tracks the main
        /// item. Any other hit only reports "not aimed".
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (GetAimHit(out aimHit))
            {
                bool hitResult = false;
                AbsItem abstTarget = aimHit.gameObject.GetComponent<AbsItem>();
                if (abstTarget != null && aimHit.extraHit == null)
                {
                    hitResult = GameManager.Instance.Handle<bool>(this, abstTarget, MessageType.Aimed, new object[] { });
                    //外观问题，是统一处理
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerAimedTask(hitResult));
                    // UnAimed goes to the previous item only when the aimed item changes. Branches
                    // that hit no item leave oldAimItem unchanged, so the old item is released
                    // only when a different item is next aimed.
                    if (oldAimItem != abstTarget)
                    {
                        GameManager.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed, new object[] { });
                    }
                    oldAimItem = abstTarget;
                }
                else if (abstTarget != null && aimHit.extraHit != null)
                {
                    AbsItem realExtraTarget = aimHit.extraHit.gameObject.GetComponent<AbsItem>();
                    hitResult = GameManager.Instance.Handle<bool>(this, realExtraTarget, MessageType.AimedExtra, new object[] { });
                    //外观问题，是统一处理
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerAimedTask(hitResult));
                    if (oldAimItem != abstTarget)
                    {
                        GameManager.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed, new object[] { });
                    }
                    oldAimItem = abstTarget;
                }else{
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerAimedTask(false));
                }
                // In the extra-hit branch, listeners receive the main item, not the extra one,
                // together with the AimedExtra result.
                if (onAimedTarget != null)
                {
                    onAimedTarget(abstTarget, hitResult);
                }
            }
            else
            {
                Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerAimedTask(false));
                if (onAimedTarget != null)
                {
                    onAimedTarget(null, false);
                }
            }
            if(playerTag != null){
                playerTag.Update();
            }
        }

        /// <summary>
        /// Clearing the extra skill id in the context means a later Awake reads an empty id and
        /// creates no extra skill. Any exception during this teardown is swallowed.
        /// </summary>
        void OnDestroy()
        {
            try
            {
                Singleton<GameContext>.Instance.player_skill_extra = string.Empty;
                if (extraSkill != null)
                {
                    extraSkill.Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Player-specific reactions. Hitted plays a blood effect at the hit point, sends the
        /// attacked UI task and starts a small 0.03 shake. Explode shakes by distance. Warning
        /// shows a 3-second text chosen by skill type. IsShow answers false while crouching. The
        /// base handler then runs for every message.
        /// </summary>
        public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
        {
            switchMessage
            .Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (target, shooterHit) =>
            {
                Jalrinor.Cs.SingletonScript<EffectsManager>.Instance.Effect(shooterHit.point, shooterHit.gameObject.transform.rotation, EffectsManager.EffectType.FX_Bloodshot_01, 0.3f);
                Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerAttackedTask(target));
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.shakeScale = 0.03f;
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.startShake = true;
            })
            .Case<Vector3>(MessageType.Explode, (position) =>
            {
                // The shake scale is max(1 - d/20, 0.2), where d is the distance to the blast.
                // Examples: at d = 0 it is 1, at d = 5 it is 0.75, and at d = 18 it would be 0.1
                // but is held at the 0.2 floor. The same formula is used for each Explode payload
                // type.
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1- Vector3.Distance(position, selfTransform.position)/20, 0.2f);
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.startShake = true;
            })
            .Case<AbsSkillItem>(MessageType.Explode, (skillItem)=>{
                                                        Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1- Vector3.Distance(skillItem.gameObject.transform.position, selfTransform.position)/20, 0.2f);
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.startShake = true;
                                                       })
            .Case<AbsCombatantController>(MessageType.Explode, (contronller) =>
            {
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1- Vector3.Distance(contronller.gameObject.transform.position, selfTransform.position)/20, 0.2f);
                Jalrinor.Cs.SingletonScript<ShooterGameTricker>.Instance.startShake = true;
            })
            .Case<GrenadeSkill>(MessageType.Warning, (theSkill)=>{
                                                          Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIWarningTask("war_01_warning101", 3f));
                                                      })
            .Case<RpgSkill>(MessageType.Warning, (theSkill)=>{
                                                          Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIWarningTask("war_01_warning102", 3f));
                                                      })
            .Case<Boolean>(MessageType.IsShow, () =>
            {
                if (CurrentEnum == CombatantStateType.Crouch)
                { 
                    return false;
                }
                return true;
            });

            base.Handle(source, switchMessage);
        }
        #endregion 本对象方法

        #region Tran方法

        /// <summary>
        /// Selects a cleanup coroutine for Reload, UseSkill and Attack; every other state yields
        /// SKIP once. The inner enumerator is stepped by hand so that each of its yields passes
        /// straight through to the caller.
        /// </summary>
        public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input)
        {
            IEnumerator iEnumerator = null;
            switch (stateType)
            {
                case CombatantStateType.Reload:
                    iEnumerator = ReloadCTran();
                    break;
                case CombatantStateType.UseSkill:
                    iEnumerator = UseSkillCTran();
                    break;
                case CombatantStateType.Attack:
                    iEnumerator = AttackCTran();
                    break;
                default:
                    break;
            }
            if (iEnumerator != null)
            {
                while (iEnumerator.MoveNext())
                {
                    yield return iEnumerator.Current;
                }
            }
            else
            {
                yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
            }
        }

        #endregion Tran方法

        #region C方法
        private void OnCombatantEvent(AbsItemController<CombatantStateType> item, CombatantStateType itemStateType)
        {

        }

        /// <summary>
        /// Sets the context's usage flag for the weapon type once, at entry. Each pass of the loop
        /// runs the weapon's Use coroutine to completion, adds an extra sound for sniper guns, then
        /// yields a frame so a Use that yields nothing cannot spin within one frame. The loop ends
        /// only once Attacking is false; AttackCTran and ChangeC set it false.
        /// </summary>
        public override IEnumerator AttackC()
        {
            switch (weapon.weaponInfo.type)
            {
                case WeaponInfo.TYPE_MACHINEGUN:
                    Jalrinor.Cs.Singleton<GameContext>.Instance.og_assault_used = true;
                    break;
                case WeaponInfo.TYPE_SNIPER:
                    Jalrinor.Cs.Singleton<GameContext>.Instance.og_sniper_used = true;
                    break;
                default:
                    break;
            }
            while (Attacking)
            {
                if (weapon != null)
                {
                    var item = weapon.Use(this);
                    while (item.MoveNext())
                    {
                        yield return item.Current;
                    }
                    if (weapon is SniperGun)
                    {
                        ShooterSoundManager.Instance.PlayEffect("fx_bullet", false);
                    }
                }
                yield return null;
            }
        }
        /// <summary>
        /// Stopping the attack flag ends the AttackC loop after its current Use pass.
        /// </summary>
        public IEnumerator AttackCTran()
        {
            Attacking = false;
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// Aiming simply runs the base Show coroutine to completion.
        /// </summary>
        public override IEnumerator AimC()
        {
            var item = Show();
            while (item.MoveNext())
            {
                yield return item.Current;
            }
        }

        public bool Attacking
        {
            get
            {
                return attacking;
            }
            set
            {
                attacking = value;
            }
        }

        public override bool IsShowDamage()
        {
            return false;
        }

        /// <summary>
        /// Each recoil scales the crosshair, kicks the camera by 0.1 and republishes the ammo
        /// counts.
        /// </summary>
        public override void Recoil(IWeapon weapon)
        {
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UICrossHairScaleTask());
            CameraAction.Instance.Recoil(0.1f);
            UpdateCart();
        }

        /// <summary>
        /// Damage goes to whatever the aim ray hits at this moment. GameManager.Attack receives the
        /// target object first and the shooter second. The shot counter increases whether or not
        /// anything was hit.
        /// </summary>
        public override void Damage(IWeapon weapon)
        {
            AbsShooterHit hit = null;
            if (GetAimHit(out hit))
            {
                GameManager.Instance.Attack(hit.gameObject, gameObject, hit);
            }
            Jalrinor.Cs.Singleton<GameContext>.Instance.og_shot_count++;

            UpdateCart();
        }

        /// <summary>
        /// Sniper guns never show a trajectory. For other guns the trajectory is also hidden when
        /// the commander reports that a shot with the current ATK (read with the hit as a
        /// parameter) would be the last shot on the aimed target. Otherwise the base decides.
        /// IsShowFire reuses this answer.
        /// </summary>
        public override bool IsShowTrajectory()
        {
            if (weapon is SniperGun)
            {//舰狙不显示弹道
                return false;
            }
            AbsShooterHit hit = null;
            if (GetAimHit(out hit))
            {
                int atk = GetWithParams<int>("ATK", hit);
                AbsItem item = hit.gameObject.GetComponent<AbsItem>();
                // Items that are not combatant controllers produce a null c, which is passed to
                // IsLastShoot as is.
                AbsItemController<CombatantStateType> c = item as AbsItemController<CombatantStateType>;
                if (GameCommander.Instance.IsLastShoot(this, c, atk))
                {
                    return false;
                }
            }
            return base.IsShowTrajectory();
        }

        public override bool IsShowFire()
        {
            return IsShowTrajectory();
        }

        /// <summary>
        /// Publishes the held weapon's current and maximum cart counts under the two context keys,
        /// for readers of the game context.
        /// </summary>
        private void UpdateCart()
        { 
            Jalrinor.Cs.Singleton<GameContext>.Instance.SetKv<int>("og_cart_current", weapon.GetWeaponInfo().currentCart);
            Jalrinor.Cs.Singleton<GameContext>.Instance.SetKv<int>("og_cart", weapon.GetWeaponInfo().cart);
        }

        /// <summary>
        /// Runs only when the cart is not full; a full cart yields SKIP at once. The timer drops by
        /// deltaTime each frame while it is &gt;= 0, so a reload lasts rld seconds plus up to one
        /// frame. Example: rld 2.0 at 60 fps takes about 121 frames. The cart is refilled only
        /// after the timer finishes.
        /// </summary>
        public override IEnumerator ReloadC(IWeapon weapon)
        {
            if (weapon.GetWeaponInfo().currentCart < weapon.GetWeaponInfo().cart)
            {
                CameraOut();
                WeaponInfo weaponInfo = weapon.GetWeaponInfo();
                float reloadTime = weaponInfo.rld;
                combatantAnimation.CrossFade(currentAnimInfo.reloadAnim);
                Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(true, reloadTime));
                while (reloadTime >= 0)
                {
                    reloadTime -= Time.deltaTime;
                    //En:playtime
                    //Cn:播放时间
                    yield return null;
                }
                Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0));
                weaponInfo.currentCart = weaponInfo.cart;
                // UpdateCart reads the held weapon field, not this method's weapon parameter.
                UpdateCart();
            }
            else
            {
				yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
            }
        }

        /// <summary>
        /// An interrupted reload hides the bar and republishes the counts. The cart stays unfilled,
        /// because only the end of ReloadC refills it.
        /// </summary>
        public IEnumerator ReloadCTran()
        {
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0));
            UpdateCart();
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// 获取瞄准的点，现在主要用来跑动之后
        /// </summary>
        /// <returns></returns>
        public override Vector3 GetAimPosition()
        {
            // Returns Vector3.zero when the aim ray hits nothing.
            AbsShooterHit hit = null;
            if (GetAimHit(out hit))
            {
                return hit.point;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Chooses the swap animation from the state held before Change. The default is the
        /// hide-change clip followed by the hide clip. From Idle or Stand the show-change clip
        /// plays. From Aim or Attack the show-change clip plays, shooting stops and the shoot clip
        /// resumes afterwards. From Change, the choice depends on whether the current clip name
        /// contains "stand".
        /// </summary>
        public override IEnumerator ChangeC()
        {
            string animName = currentAnimInfo.hideChangeAnim;
            string nextAnim = currentAnimInfo.hideAnim;
            switch (TempLastEnum)
            {
                case CombatantStateType.Idle:
                case CombatantStateType.Stand:
                    animName = currentAnimInfo.showChangeAnim;
                    break;
                case CombatantStateType.Change:
                    if (combatantAnimation.currentAnim.Contains("stand"))
                    {
                        animName = currentAnimInfo.showChangeAnim;
                    }
                    break;
                case CombatantStateType.Aim:
                case CombatantStateType.Attack:
                    animName = currentAnimInfo.showChangeAnim;
                    nextAnim = currentAnimInfo.shootAnim;
                    Attacking = false;
                    break;
                case CombatantStateType.Crouch:
                    break;
                default:
                    break;
            }
            combatantAnimation.CrossFade(animName);
            //特殊处理
            switch (weapon.weaponInfo.type)
            {
                case WeaponInfo.TYPE_SNIPER:
                    if (animName.Contains("crouch"))
                    {
                        yield return new WaitForSeconds(0.3f);
                    }
                    break;
                default:
                    yield return new WaitForSeconds(0.3f);
                    break;
            }

            int lastWeaponIndex = weaponIndex;
            // weaponIndex toggles between 0 and 1. The UI gets the new weapon's icon first and the
            // previous one's second.
            weaponIndex = weaponIndex == 0 ? 1 : 0;
            ChangeWeapon(weapons[weaponIndex]);
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerUpdateGun(weapons[weaponIndex].weaponInfo.icon_id, weapons[lastWeaponIndex].weaponInfo.icon_id));
            UpdateCart();
            //特殊处理
            switch (weapon.weaponInfo.type)
            {
                case WeaponInfo.TYPE_SNIPER:
                    yield return new WaitForSeconds(0.5f);
                    break;
            }
            if (string.IsNullOrEmpty(nextAnim) == false)
            {
                combatantAnimation.CrossFade(nextAnim);
            }
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// The old weapon is parked on weaponBack only when both exist; otherwise it stays where it
        /// is. The new weapon goes to the hand, or to the scene root when there is no anim info,
        /// and is activated. The casts require the weapon to be an AbsWeapon and an AbsGun; any
        /// other type throws InvalidCastException.
        /// </summary>
        public override void ChangeWeapon(IWeapon weapon)
        {
            if (this.weapon != null && weaponBack != null)
            {
                this.weapon.gameObject.transform.parent = weaponBack;
                this.weapon.gameObject.transform.localPosition = Vector3.zero;
                this.weapon.gameObject.transform.localEulerAngles = Vector3.zero;
            }
            AbsWeapon toWeapon = (AbsWeapon)weapon;
            toWeapon.gameObject.transform.parent = currentAnimInfo == null? null :currentAnimInfo.handTrans;
            toWeapon.gameObject.transform.localPosition = Vector3.zero;
            toWeapon.gameObject.transform.localEulerAngles = Vector3.zero;
            toWeapon.gameObject.SetActiveRecursively(true);
            this.weapon = toWeapon;
            base.ChangeWeapon(weapon);
            // The recoil clip speed is its length divided by the firing interval, so one recoil
            // clip fills exactly one interval. Example: a 0.5 s clip with an Interval of 0.1 plays
            // at speed 5.
            combatantAnimation.animation[currentAnimInfo.recoilAnim].speed = combatantAnimation.animation[currentAnimInfo.recoilAnim].length / ((AbsGun)weapon).Interval;
            Jalrinor.Cs.SingletonScript<CameraAction>.Instance.SetAcc(weapon.GetWeaponInfo().acc);
            // 0.3 s later, a reload prompt is submitted if the weapon held at that moment has an
            // empty cart.
            Jalrinor.Cs.SingletonScript<Handler>.Instance.HandleDelay(info =>
                                                                {
                                                                    if (this.weapon.weaponInfo.currentCart <= 0)
                                                                    {
                                                                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerReloadTask());
                                                                    }
                                                                },0.3f);
        }

        /// <summary>
        /// Ignores null and already-added weapons. A new weapon is attached to the hand but
        /// deactivated, so it stays hidden until ChangeWeapon activates it. currentAnimInfo must
        /// already be set here. Sniper guns lose their laser line object, and the reference is
        /// cleared.
        /// </summary>
        public virtual void AddWeapon(AbsWeapon weapon)
        {
            if (weapons.Contains(weapon) == false && weapon != null)
            {
                weapon.isRandomTrajectory = true;
                weapon.gameObject.transform.parent = currentAnimInfo.handTrans;
                weapon.gameObject.transform.localPosition = Vector3.zero;
                weapon.gameObject.transform.localEulerAngles = Vector3.zero;
                weapon.gameObject.SetActiveRecursively(false);
                weapons.Add(weapon);
                //修改枪械参数
                if (weapon is SniperGun)
                {
                    SniperGun sniperGun = (SniperGun)weapon;
                    UnityEngine.Object.Destroy(sniperGun.laserLine);
                    sniperGun.laserLine = null;
                }
            }
        }

        /// <summary>
        /// The weapon's GameObject is destroyed even when the weapon was not in the list.
        /// </summary>
        public virtual void RemoveWeapon(AbsWeapon weapon)
        {
            if (weapon != null)
            {
                if (weapons.Contains(weapon))
                {
                    weapons.Remove(weapon);
                }
                GameObject.Destroy(weapon.gameObject);
            }
        }

        /// <summary>
        /// If a standing shoot, fire or crouch-to-stand clip is already playing, the show clip and
        /// its 0.3 s wait are skipped and only the camera zooms in. In either case the shoot clip
        /// is cross-faded in last.
        /// </summary>
        public override IEnumerator ShowC(IBlindage blindage)
        {
            if (combatantAnimation.currentAnim == "stand_shoot_left"
                || combatantAnimation.currentAnim == "stand_shoot_right"
                || combatantAnimation.currentAnim == "crouch2stand_left"
                || combatantAnimation.currentAnim == "crouch2stand_right"
                || combatantAnimation.currentAnim == "stand_fire_left"
                || combatantAnimation.currentAnim == "stand_fire_right")
            {
                CameraIn();
            }
            else
            {
                combatantAnimation.CrossFade(currentAnimInfo.showAnim, 0.25f);
                CameraIn();
                yield return new WaitForSeconds(0.3f);
            }
            combatantAnimation.CrossFade(currentAnimInfo.shootAnim, 0.25f);
        }

        /// <summary>
        /// Leaving the aim view first, then cross-fading into the hide clip, and yielding SKIP so
        /// the tree moves on without waiting for the clip.
        /// </summary>
        public override IEnumerator HideC(IBlindage blindage)
        {
            CameraOut();
            combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// After the death sound and the camera leaving the aim view, this component, the running
        /// flag, the nav agent and the behavior tree are all switched off, so no further ticks or
        /// moves happen.
        /// </summary>
        public override IEnumerator DieC(params object[] messageParams)
        {
            ShooterSoundManager.Instance.PlayEffect("fx_dead", false);
            CameraOut();
            enabled = false;
            running = false;
            navMeshAgent.enabled = false;
            behaviorTree.started = false;
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }
        #endregion C方法

        #region Skill管理
        /// <summary>
        /// A false base result always wins. For slots 0 to 2, a positive extra counter in the
        /// context makes the skill available; otherwise a stock count of 0 or less makes it
        /// unavailable. Example: with the base true, the extra counter 0 and the stock 0, the
        /// result is false. Indexes above 2 keep the base result.
        /// </summary>
        public override bool IsSkillAvailable(int index)
        {
            AbsSkill skll = GetSkill(index);
            bool value = base.IsSkillAvailable(index);
            if (value == false)
            {
                return value;
            }
            switch (index)
            {
                case 0:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill1_extra > 0)
                        {
                            value = true;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skll.skillInfo.ID);
                            if (itemInfo.count <= 0)
                            {
                                value = false;
                            }
                        }
                    }
                    break;
                case 1:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill2_extra > 0)
                        {
                            value = true;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skll.skillInfo.ID);
                            if (itemInfo.count <= 0)
                            {
                                value = false;
                            }
                        }
                    }
                    break;
                case 2:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill3_extra > 0)
                        {
                            value = true;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skll.skillInfo.ID);
                            if (itemInfo.count <= 0)
                            {
                                value = false;
                            }
                        }
                    }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Runs the type-specific coroutine; a skill type with no case yields SKIP once.
        /// </summary>
        public override IEnumerator UseSkillC(AbsSkill skill)
        {
            {
                IEnumerator iEnumerator = ShooterMessageHelper.OnTypeC(skill)
                .Case<GrenadeSkill>(UseGrenade)
                .Case<HealSkill>(UseHeal)
                .Case<RpgSkill>(UseRpg)
                .Case<BomberSkill>(UseBomber)
                .coroutine;
                if (iEnumerator != null)
                {
                    while (iEnumerator.MoveNext())
                    {
                        yield return iEnumerator.Current;
                    }
                }
                else
                {
                    yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
                }
            }

            // A charge is consumed after the skill coroutine finishes: the slot's extra counter is
            // used first, and the item stock is lowered by 1 only when no extra charges remain.
            // This also happens when UseBomber or UseRpg launched nothing.
            int skillIndex = GetSkillIndex(skill);
            switch (skillIndex)
            {
                case 0:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill1_extra > 0)
                        {
                            Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill1_extra--;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                            ShooterData.Instance.UpdateItemInfo("Use", itemInfo, -1, true, true);
                        }
                    }
                    break;
                case 1:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill2_extra > 0)
                        {
                            Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill2_extra--;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                            ShooterData.Instance.UpdateItemInfo("Use", itemInfo, -1, true, true);
                        }
                    }
                    break;
                case 2:
                    {
                        if (Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill3_extra > 0)
                        {
                            Jalrinor.Cs.Singleton<GameContext>.Instance.player_skill3_extra--;
                        }
                        else
                        {
                            var itemInfo = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                            ShooterData.Instance.UpdateItemInfo("Use", itemInfo, -1, true, true);
                        }
                    }
                    break;

            }
            // Logs the skill use together with the install day and the highest mission from the
            // context.
            Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Booster_Use(skill.skillInfo.ID, Jalrinor.Cs.Singleton<GameContext>.Instance.st_install_day, Jalrinor.Cs.Singleton<GameContext>.Instance.st_mission_max);
        }

        /// <summary>
        /// Cleanup when UseSkill is left: it hides the progress bar, disposes any per-frame
        /// projector subscription, and turns off the projector of the running skill by type. A
        /// grenade skill also hides the grenade held in the throwing hand.
        /// </summary>
        public virtual IEnumerator UseSkillCTran()
        {
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0));
            if (runningSkillDisposable != null)
            {
                runningSkillDisposable.Dispose();
                runningSkillDisposable = null;
            }
            ShooterMessageHelper.OnType(runningSkill)
            .Case<GrenadeSkill>(theSkill =>
                                    {
                                        theSkill.EnableProjector(false);
                                        theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
                                    })
            .Case<RpgSkill>(theSkill =>
                                {
                                    theSkill.EnableProjector(false);
                                })
            .Case<BomberSkill>(theSkill =>
                                {
                                    theSkill.EnableProjector(false);
                                });
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// Finds the skill's slot by Equals and starts that slot's cooldown ticker. Skills at
        /// positions above 2 start no ticker.
        /// </summary>
        void TriggerSkill(AbsSkill skill)
        {
            for (int i = 0; i < skills.Count; i++)
            {
                if (skill.Equals(skills[i]))
                {
                    switch (i)
                    {
                        case 0:
                            messageTickers.Trigger(MessageType.UseSkill1);
                            break;
                        case 1:
                            messageTickers.Trigger(MessageType.UseSkill2);
                            break;
                        case 2:
                            messageTickers.Trigger(MessageType.UseSkill3);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Grenade timeline: 0.5 s of aiming, a 0.3 s throw clip, launch, then 0.3 s before the gun
        /// is re-equipped. Setting runningSkill lets UseSkillCTran switch off this projector and
        /// hand grenade if the state is left early.
        /// </summary>
        IEnumerator UseGrenade(GrenadeSkill theSkill)
        {
            combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
            //En:Set current to avoid problems in the play process
            //Cn:设置当前技能，防止影响
            runningSkill = theSkill;
            CameraOut();
            theSkill.srcPosition = selfTransform.position;
            theSkill.EnableProjector(true);
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, true);
            // The target is the aim hit, or a point on the camera ray when the hit is missing or
            // farther than 50 units.
            Vector3 point = GetProjectorPoint(50);
            theSkill.InitProjector(point);
            // Each frame the projector point moves 10% of the way toward the live target whenever
            // they are more than 0.1 apart. Example: a target 10 units away moves the point 1 unit
            // in the first frame.
            var cd = Observable.EveryUpdate().Subscribe(_ =>
                {
                    Vector3 p = GetProjectorPoint(50);
                    if (Vector3.Distance(point,p) > 0.1f)
                    {
                        point = Vector3.Lerp(point,p,0.1f);
                    }
                    theSkill.UpdateProjector(point);
                });
            runningSkillDisposable = cd;
            // The bar starts with a duration of 3 and is hidden again after the 0.5 s wait.
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(true, 3));
            yield return new WaitForSeconds(0.5f);
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0));
            combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
            yield return new WaitForSeconds(0.3f);
            cd.Dispose();
            runningSkillDisposable = null;
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            // The launch starts from the throwing hand's current position and goes to the last
            // projector point, not to a fresh raycast.
            theSkill.srcPosition = currentAnimInfo.throwHandTrans.position;
            theSkill.dstPosition = point;
            theSkill.Start();
            Jalrinor.Cs.Singleton<GameContext>.Instance.og_grenade_used++;
            yield return new WaitForSeconds(0.3f);
            // Re-equipping the same weapon reattaches it to the hand, resets its recoil clip speed
            // and schedules the empty-cart check.
            ChangeWeapon(weapon);
			TriggerSkill(theSkill);
            runningSkill = null;
        }

        /// <summary>
        /// The target is sampled once, before the 0.8 s throw clip. Without a hit, nothing is
        /// launched and no cooldown starts, but the bar is still hidden 0.5 s later.
        /// </summary>
        IEnumerator UseBomber(BomberSkill theSkill)
        {
            combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
            runningSkill = theSkill;
            CameraOut();
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(true, 0.5f));
            AbsShooterHit hit = null;
            GetAimHit(out hit);
            combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
            yield return new WaitForSeconds(0.8f);
            if (hit != null)
            {
                theSkill.srcPosition = selfTransform.position;
                theSkill.dstPosition = hit.point;
                theSkill.Start();
                TriggerSkill(theSkill);
                Jalrinor.Cs.Singleton<GameContext>.Instance.og_bomber_used++;
            }
            runningSkill = null;
            yield return new WaitForSeconds(0.5f);
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0));
        }

        IEnumerator UseHeal(HealSkill theSkill)
        {
            CameraOut();
            // A heal used at 5% health or below counts in the context statistic. Example: 4 of 100
            // HP gives a ratio of 0.04, which is counted.
            if (characterInfo.currentHp*1.0f/(Get<int>("HP")*1.0f) <= 0.05f)
            {
                Jalrinor.Cs.Singleton<GameContext>.Instance.st_heal_intime++;
            }
            theSkill.target = this;
            theSkill.Start();
			TriggerSkill(theSkill);
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }

        /// <summary>
        /// The clip is chosen from LastEnum: show-change by default, hide-change from Crouch. After
        /// 0.3 s the camera aims at the hit, if any, and the rpg weapon is equipped. The projector
        /// then follows the live aim hit every frame for 3 s.
        /// </summary>
        IEnumerator UseRpg(RpgSkill theSkill)
        {
            AbsShooterHit hit = null;
            // The weapon held before the RPG is captured here so it can be restored at the end.
            IWeapon weapon = CurrentWeapon();
            string animName = currentAnimInfo.showChangeAnim;
            switch (LastEnum)
            {
                case CombatantStateType.Aim:
                case CombatantStateType.Attack:
                    animName = currentAnimInfo.showChangeAnim;
                    break;
                case CombatantStateType.Change:
                    break;
                case CombatantStateType.Idle:
                case CombatantStateType.Stand:
                    animName = currentAnimInfo.showChangeAnim;
                    break;
                case CombatantStateType.Crouch:
                    animName = currentAnimInfo.hideChangeAnim;
                    break;
            }
            combatantAnimation.CrossFade(animName);
            yield return new WaitForSeconds(0.3f);
            GetAimHit(out hit);
            if (hit != null)
            {
                CameraAction.Instance.SetCurrentAction(typeof(AimAction), hit.point);
            }
            else
            {
                CameraAction.Instance.SetCurrentAction(typeof(AimAction));
            }
            ChangeWeapon(rpg);
            combatantAnimation.CrossFade(currentAnimInfo.rpgAnim);
            theSkill.EnableProjector(true);
            GetAimHit(out hit);
            if (hit != null)
            {
                theSkill.InitProjector(hit.point);
            }
            var cd = Observable.EveryUpdate().Subscribe(_ =>  
                {
                    GetAimHit(out hit);
                    if (hit != null)
                    {
                        theSkill.UpdateProjector(hit.point);
                    }
                });
            runningSkillDisposable = cd;
            yield return new WaitForSeconds(3);
            {
                {
                    // Fires only when the final aim hit lies under 100 units away. The cooldown
                    // below starts whether or not the missile fired.
                    if (GetAimHit(out hit) && hit.distance < 100)
                    {
                        theSkill.target = hit.point;
                        theSkill.firePosition = rpg.firePosition;
                        theSkill.missile = ((Rpg)rpg).missile;
                        theSkill.Start();
                    }
                }
            }
            cd.Dispose();
            runningSkillDisposable = null;
            yield return new WaitForSeconds(0.3f);
            ChangeWeapon(weapon);
			TriggerSkill(theSkill);
        }

        /// <summary>
        /// Sniper guns play the zoom sound and show only the sniper UI under the sniper camera
        /// action; every other type shows the aim UI under the aim action. The camera focuses on
        /// the current aim hit when there is one. Nothing happens without a weapon and weapon info.
        /// </summary>
        public virtual void CameraIn()
        {
            if (weapon != null && weapon.weaponInfo != null)
            {
                SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.idleTime;
                Type actionType = typeof(AimAction);
		        switch (weapon.weaponInfo.type){
                case WeaponInfo.TYPE_SNIPER://SniperGun
                    
                        ShooterSoundManager.Instance.PlayEffect("fx_zoomin", false);
                        actionType = typeof(SniperAction);
                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowSniperUITask(true));
                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowIdleUITask(false));
                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowAimUITask(false));
                    
                    break;
                default:
                    actionType = typeof(AimAction);
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowSniperUITask(false));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowIdleUITask(false));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowAimUITask(true));
                    break;
                }
                AbsShooterHit hit = null;
                if (GetAimHit(out hit))
                {
                    CameraAction.Instance.SetCurrentAction(actionType, hit.point);
                }
                else
                {
                    CameraAction.Instance.SetCurrentAction(actionType);
                }
            }
        }

        public virtual void CameraOut()
        {
            if (weapon != null && weapon.weaponInfo != null)
            {
                switch (weapon.weaponInfo.type)
                {
                    case WeaponInfo.TYPE_SNIPER://SniperGun
                        // Leaving a sniper view sets the trickster's idle time to its sniper-out
                        // value.
                        SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.sniperOutTime;
                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowSniperUITask(false));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowIdleUITask(true));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowAimUITask(false));
                    break;
                default:
                    SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.idleTime;
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowSniperUITask(false));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowIdleUITask(true));
                    Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowAimUITask(false));
                    break;
            }
                AbsShooterHit hit = null;
                // Checked before the action switch below, so the zoom-out sound plays only when
                // the camera is actually leaving the sniper action.
                if (CameraAction.Instance.currentAction is SniperAction)
                {
                                ShooterSoundManager.Instance.PlayEffect("fx_zoomout", false);
                }
                if (GetAimHit(out hit))
                {
                    CameraAction.Instance.SetCurrentAction(typeof(IdleAction), hit.point);
                }
                else
                {
                    CameraAction.Instance.SetCurrentAction(typeof(IdleAction));
                }
            }
        }

        /// <summary>
        /// The two widgets are hidden while moving and the camera leaves the aim view; OnArrive
        /// shows them again according to the new blindage's neighbours. The base Goto coroutine is
        /// relayed, then one SKIP follows.
        /// </summary>
        public override IEnumerator GotoC(IBlindage targetBlindage)
        {
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52", false));
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51", false));
            CameraOut();
            var item = base.GotoC(targetBlindage);
            while (item.MoveNext())
            {
                yield return item.Current;
            }
            yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
        }
        #endregion Skill管理

        #region 其他方法

        #region 瞄准对象
        //En:Provide to other class to get hit when shoot
        //Cn:提供给其他类射击时取最前点
        public static void ForceHit(bool forceHit, AbsShooterHit hit=null)
        {
            // While the force flag is true, GetAimHit returns this hit and true without
            // raycasting. Calling with false also stores false and the given hit, null by default.
            // Forced calls do not update the raycast time, so within 0.05 s of the last real
            // raycast the cache reports no hit.
            sForceHit = forceHit;
            sResult = forceHit;
            sHit = hit;
        }


        /// <summary>
        /// Static and shared by all instances. A real raycast runs at most once per 0.05 s of real
        /// time, which timeScale does not affect; calls in between return the cached hit and
        /// result. Example: calls at 1.00, 1.03 and 1.06 s raycast at 1.00, reuse the cache at 1.03
        /// and raycast again at 1.06.
        /// </summary>
        public static Boolean GetAimHit(out AbsShooterHit hit)
        {
            if (sForceHit)
            {
                hit = sHit;
                return true;
            }
            if (Time.realtimeSinceStartup - sLastHitTime > 0.05f)
            {
                sLastHitTime = Time.realtimeSinceStartup;
                // -1 marks the mask as not yet built. It is computed once, excluding the Player,
                // DummyLookAt and IK layers.
                if (layerMask == -1)
                {
                    layerMask = LayerHelper.ExceptLayer(new int[] { LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("DummyLookAt"), LayerMask.NameToLayer("IK") });
                }
                if (aimCamera == null)
                {
                    // The camera is looked up once by name and kept in a static field.
                    aimCamera = GameObjectPool.Instance.FindComponent<Camera>("PlayerCamera");
                }
                bool value = ShooterHitHelper.Raycast(aimCamera.ScreenPointToRay(GetAimScreenPosition()), out hit, layerMask);
                sHit = hit;
                sResult = value;
                return value;
            }
            else
            {
                hit = sHit;
                return sResult;
            }
        }

        /// <summary>
        /// Returns the aim hit when it lies within distance. Otherwise it returns the point exactly
        /// distance along the main camera's ray through the aim position. Example: with distance 50
        /// and a hit at 80, the point is 50 units along the ray.
        /// </summary>
        public static Vector3 GetProjectorPoint(float distance)
        {
            AbsShooterHit hit = null;
            GetAimHit(out hit);
            if (hit == null || hit.distance > distance)
            {
                Ray ray = Camera.main.ScreenPointToRay(GetAimScreenPosition());
                return ray.origin + ray.direction.normalized * distance;
            }
            else
            {
                return hit.point;
            }
        }

        public static Vector2 GetAimScreenPosition()
        {
            // Vector2.zero marks the position as unset. It is computed once as the screen centre,
            // for example (640, 360) on 1280x720, and later screen size changes are not picked up.
            if (aimPosition == Vector2.zero)
            {
                aimPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            }
            return aimPosition;
        }
        #endregion 瞄准对象

        #region InputController相关
        public virtual void OnComboTrigger()
        {
            // playerTag exists only after Awake's innermost weapon callback has run.
            playerTag.combo.ComboTrigger();
        }
        #endregion InputController相关

        #region  CameraController相关
        public void Zoom(float value)
        {
        }

        public void Shake(float value)
        {
            CameraAction.Instance.Shake(value);
        }

        public void ResetSight()
        {
        }
        #endregion  CameraController相关
        #endregion 其他方法

        #region 回调接口
        /// <summary>
        /// The cast requires an AbsBlindage. The btn52 pair of widgets is shown only when a
        /// previous blindage exists, and the btn51 pair only when a next one exists. 0.3 s after
        /// arrival, a reload prompt is submitted if the held cart is empty.
        /// </summary>
        public override void OnArrive(IBlindage blindage)
        {
            AbsBlindage theBlindage = (AbsBlindage)blindage;
            CameraAction.Instance.SetBlindageInfo(theBlindage.blindageInfo);
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52", theBlindage.LastBlindage != null));
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51", theBlindage.NextBlindage != null));
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52box", theBlindage.LastBlindage != null));
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51box", theBlindage.NextBlindage != null));
            base.OnArrive(blindage);
            Jalrinor.Cs.SingletonScript<Handler>.Instance.HandleDelay(info =>
                                                                {
                                                                    if (weapon.weaponInfo.currentCart <= 0)
                                                                    {
                                                                        Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new PlayerReloadTask());
                                                                    }
                                                                }, 0.3f);
        }
        
        public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input)
        {
            // The current state is published to the game context on every tick, before the base
            // tick runs.
            Jalrinor.Cs.Singleton<GameContext>.Instance.playerState = stateType;
            var item = base.OnTick(stateType, input);
            while (item.MoveNext())
            {
                yield return item.Current;
            }
        }
        #endregion 回调接口

        /// <summary>
        /// Null until both weapons are created; Update checks for null before use.
        /// </summary>
        public PlayerTag playerTag;
        /// <summary>
        /// Index 0 holds the first weapon added and index 1 the second; ChangeC indexes this list
        /// with weaponIndex.
        /// </summary>
        public List<AbsWeapon> weapons;
        public AbsSkill extraSkill;
        /// <summary>
        /// Written by Update on each frame from the shared aim cache.
        /// </summary>
        private AbsShooterHit aimHit;
        /// <summary>
        /// The item that last received Aimed or AimedExtra, used to send UnAimed when the target
        /// changes.
        /// </summary>
        private AbsItem oldAimItem;
        private float dpi;
        public Transform weaponBack;
        /// <summary>
        /// Read by UseSkillCTran to pick which projector to switch off; UseGrenade and UseBomber
        /// set it and clear it when they finish.
        /// </summary>
        public AbsSkill runningSkill;
        /// <summary>
        /// Holds the per-frame projector subscription of the running grenade or RPG, so a
        /// transition can dispose of it early.
        /// </summary>
        public IDisposable runningSkillDisposable;
        private static Camera aimCamera;
        private bool attacking;
        public bool canDrag = true;
        /// <summary>
        /// Toggled between 0 and 1 by ChangeC before indexing weapons.
        /// </summary>
        public int weaponIndex = 1;
        private static int layerMask = -1;
        /// <summary>
        /// Together with the next three fields, this is the static aim cache and force flag used by
        /// GetAimHit and ForceHit.
        /// </summary>
        private static AbsShooterHit sHit = null;
        private static bool sResult = false;
        private static float sLastHitTime = 0f;
        private static bool sForceHit = false;
        private static Vector2 aimPosition = Vector2.zero;
        /// <summary>
        /// Raised every Update with the aimed item (or null) and whether the aim message succeeded.
        /// </summary>
        public event Action<AbsItem, bool> onAimedTarget;
    }
