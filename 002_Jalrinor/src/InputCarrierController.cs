/*
 * Turns the player's input into actions for the player's carrier: the F key, the Space key and
 * screen drags become attack, shield and camera-rotation requests, mostly sent as tasks to the
 * TaskManager. Awake and Start set up the optional extra skill, HP, camp registration, the hidden
 * HUD widgets, the shield animation and a shield-cooldown icon. Each Update polls the keys,
 * resolves what the crosshair is on and sends Aimed or UnAimed messages. Firing runs in the
 * AttackC coroutine, which loops while Attacking is true; AttackCTran clears that flag. While the
 * shield coroutine runs, HP changes passing through OnValueDictChange are scaled down. UpdateCart
 * copies the weapon's ammo counts into GameContext after every shot, recoil and reload.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;
using KeyCode = UnityEngine.KeyCode;
using Input = UnityEngine.Input;

/// <summary>
/// 玩家控制的载具控制器
/// </summary>
public class InputCarrierController : AbsCarrierController, IInputController, IMessageHandler, ISkillUser
{
    /// <summary>
    /// Built in Awake from characterInfo, ticked at the end of every Update, and its combo is
    /// driven by OnComboTrigger.
    /// </summary>
    public PlayerTag playerTag;

    public Rotater rotater;

    //额外技能
    public AbsSkill extraSkill;

    public GameObject shieldGo;

    /// <summary>
    /// Refilled by InputSoldierController.GetAimHit on every Update.
    /// </summary>
    private AbsShooterHit aimHit;//瞄准到的物体
    /// <summary>
    /// Holds the main item aimed at last, so Update can send UnAimed to it once the crosshair
    /// reaches a different item.
    /// </summary>
    private AbsItem oldAimItem;//记录上一次瞄准的AbsItem，用于对比
    //战场屏幕放大
    private float dpi;

    /// <summary>
    /// Backing field for CanDrag; OnDrag ignores all deltas while it is false.
    /// </summary>
    public bool canDrag = true;

    public override void Awake()
    {
        base.Awake();
        // Any exception while creating or starting the extra skill is swallowed, so Awake
        // continues and the player simply has no extra skill.
        try
        {
            if (!string.IsNullOrEmpty(Singleton<GameContext>.Instance.player_skill_extra))
            {
                extraSkill = AbsSkill.CreateSkill(Singleton<GameContext>.Instance.player_skill_extra);
                if (extraSkill != null)
                {
                    // The user is assigned before Start is called on the skill.
                    extraSkill.user = this;
                    extraSkill.Start();
                }
            }
        }
        catch (Exception)
        {
        }
        characterInfo.hp = Singleton<GameContext>.Instance.player_hp;
        // The current HP comes from the value dictionary under "HP", while the maximum comes from
        // GameContext.
        characterInfo.currentHp = Get<int>("HP");
        characterInfo.atk = 100;

        // Created only after characterInfo has been filled in, so the tag sees the final HP and
        // attack values.
        playerTag = new PlayerTag(this, characterInfo);
        playerTag.Enabled = true;

        // Start also registers this carrier with the PlayerCampCommader on "_GameCommander", so it
        // is added through two commanders.
        SingletonScript<GameCommander>.Instance.FindCampCommander(camp).AddCombatant(this);
        UpdateCart();

        // The item, ring, number, change and background widgets all begin hidden.
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_02", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_03", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_bg_01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_bg_02", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_bg_03", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_ring_01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_ring_02", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_item_ring_03", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub02",false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub03",false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub01extra",false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub02extra",false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_itemnub03extra",false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_change_01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_bg01", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_bg02", false));

        
        // The shield cooldown uses player_shield_cold; ShieldC triggers it and Shield refuses to
        // start while it is running.
        messageTickers.AddTicker(MessageType.Shield, Singleton<GameContext>.Instance.player_shield_cold);

        // ClampForever holds each clip on its last frame, so the shield stays raised or lowered
        // after the clip ends.
        shieldGo.animation["up_01"].wrapMode = WrapMode.ClampForever;
        shieldGo.animation["down_01"].wrapMode = WrapMode.ClampForever;

        // The shield begins lowered.
        shieldGo.animation.Play("down_01", PlayMode.StopAll);

        // The crouch button is hidden and made unclickable, and the shield button is shown and
        // made clickable.
        GameObjectPool.Instance.FindComponent<UISprite>("war_01_crouch_01").enabled = false;
        GameObjectPool.Instance.FindComponent<BoxCollider>("war_01_crouch_01").enabled = false;

        GameObjectPool.Instance.FindComponent<UISprite>("war_01_shield_01").enabled = true;
        GameObjectPool.Instance.FindComponent<BoxCollider>("war_01_shield_01").enabled = true;

        FuncData<float> funcData = new FuncData<float>();
        UISprite icon = GameObjectPool.Instance.FindComponent<UISprite>("war_01_shield_01");
        // FuncProgress polls this function for the shield cooldown fraction, and the icon stays at
        // half alpha until the fraction reaches 1; for example 0.4 gives alpha 0.5 and 1.0 gives
        // alpha 1.
        funcData.func = () =>
            {
                float percent = messageTickers.CountDownPercent(MessageType.Shield);
                if (percent>=1f)
                {
                    icon.alpha = 1f;
                }
                else
                {
                    icon.alpha = 0.5f;
                }
                return percent;
            };

        GameObjectPool.Instance.FindComponent<FuncProgress>("war_01_shield_01").theData = funcData;

        // Screen.dpi can be 0 when the device does not report it, and OnDrag then falls back to a
        // divisor of 200.
        dpi = Screen.dpi;
    }

    public override void Start()
    {
        base.Start();
        // Replaces whatever the base class put in bodies with the single "carrier_body" child.
        bodies.Clear();
        bodies.Add(gameObject.transform.FindChild("carrier_body"));

        GameObjectPool.Instance.FindComponent<PlayerCampCommader>("_GameCommander").AddCombatant(this);

		// The carrier starts at the default blindage of the player's blindage group.
		blindage = AbsSingletonBlindageGroup<PlayerBlindageGroup>.Instance.defaultBlindage;
		Singleton<TaskManager>.Instance.Submit(new UIShowSniperUITask(false));
        Singleton<TaskManager>.Instance.Submit(new UIShowIdleUITask(true));
        Singleton<TaskManager>.Instance.Submit(new UIShowAimUITask(false));

        // Shots from this weapon use random trajectories.
        weapon.isRandomTrajectory = true;
    }

    public override void Update()
    {
        base.Update();
        // Only one branch of this else-if chain runs per frame, so an F press and a Space release
        // in the same frame send only the attack task.
        if (Input.GetKeyDown(KeyCode.F))
        {
            Singleton<TaskManager>.Instance.Submit(new PlayerAttackTask(true));//开始攻击
        }
        else if (Input.GetKeyUp(KeyCode.F))
        {
            Singleton<TaskManager>.Instance.Submit(new PlayerAttackTask(false));//结束攻击
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            Singleton<TaskManager>.Instance.Submit(new PlayerShield());//防御
        }


        //获取瞄准到的物体
        if (InputSoldierController.GetAimHit(out aimHit))
        {
            AbsItem item = aimHit.gameObject.GetComponent<AbsItem>();
            if (item != null && aimHit.extraHit==null)
            {
                // Whatever GameManager returns for the Aimed message decides the state of the aim
                // UI.
                Singleton<TaskManager>.Instance.Submit(new PlayerAimedTask(SingletonScript<GameManager>.Instance.Handle<bool>(this, item, MessageType.Aimed)));//瞄准
                //上一次瞄准到的物体，不等于当前的时候。要发送物体不再瞄准到的消息
                if(oldAimItem != item)
                {
                    SingletonScript<GameManager>.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed);
                }
                oldAimItem = item;
            }
            else if (item != null && aimHit.extraHit != null)
            {
                 AbsItem extraItem=  aimHit.extraHit.gameObject.GetComponent<AbsItem>();
                 Singleton<TaskManager>.Instance.Submit(new PlayerAimedTask(SingletonScript<GameManager>.Instance.Handle<bool>(this, extraItem, MessageType.AimedExtra)));//瞄准
                 if(oldAimItem != item)
                {
                    SingletonScript<GameManager>.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed);
                }
                oldAimItem = item;
            }
            else
            {
                // Hitting something that is not an item, or hitting nothing, turns the aim UI off
                // but leaves oldAimItem unchanged, so UnAimed for it is sent only when a different
                // item is aimed at later.
                Singleton<TaskManager>.Instance.Submit(new PlayerAimedTask(false));//取消瞄准
            }
        }
        else
        {
            Singleton<TaskManager>.Instance.Submit(new PlayerAimedTask(false));//取消瞄准
        }
        // The tag is ticked after input and aiming have been handled in this frame.
        playerTag.Update();
    }

    void OnDestroy()
    {
        //清除额外技能
        try
        {
            // Clearing the context value means the next Awake finds an empty string and creates no
            // extra skill unless something sets it again.
            Singleton<GameContext>.Instance.player_skill_extra = string.Empty;
            if (extraSkill!=null)
            {
                extraSkill.Stop();
            }
        }
        catch (Exception)
        {
        }
    }

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType,T> switchMessage, params object[] messages)
    {
        // Each Case runs only when the message type and the argument types match, and Explode has
        // two forms: a world position or a skill item.
        switchMessage
            .Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item,hit)=>
            {
                Singleton<TaskManager>.Instance.Submit(new UIPlayerAttackedTask(item));
                // Being hit gives a fixed, light camera shake.
                SingletonScript<ShooterGameTricker>.Instance.shakeScale = 0.03f;
                SingletonScript<ShooterGameTricker>.Instance.startShake = true;
            })
            .Case<Vector3>(MessageType.Explode, position =>
            {
                // The shake fades with distance and is never below 0.2: 5 units gives 1 − 5/20 =
                // 0.75, 18 units gives 0.1, which is clamped to 0.2, and 0 units gives 1.
                // Explosions whose source is this carrier shake the camera but do not show the
                // attacked UI.
                SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1 - Vector3.Distance(position, selfTransform.position) / 20f, 0.2f);
                SingletonScript<ShooterGameTricker>.Instance.startShake = true;
                if(!ReferenceEquals(source, this))
                    Singleton<TaskManager>.Instance.Submit(new UIPlayerAttackedTask(null));
            })
            .Case<AbsSkillItem>(MessageType.Explode, skillItem =>
            {
                SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1 - Vector3.Distance(skillItem.gameObject.transform.position, selfTransform.position) / 20f, 0.2f);
                SingletonScript<ShooterGameTricker>.Instance.startShake = true;
                if (!ReferenceEquals(source, this))
                    Singleton<TaskManager>.Instance.Submit(new UIPlayerAttackedTask(null));
            })
            .Case<GrenadeSkill>(MessageType.Warning, theSkill => Singleton<TaskManager>.Instance.Submit(new UIWarningTask("war_01_warning101", 3f)))
            .Case<RpgSkill>(MessageType.Warning, theSkill => Singleton<TaskManager>.Instance.Submit(new UIWarningTask("war_01_warning102", 3f)));
        // The base handler runs after these cases but receives no extra message arguments.
        base.Handle(source, switchMessage);
    }

    public override Vector3 GetAimPosition()
    {
        // Vector3.zero is returned when nothing is under the crosshair.
        AbsShooterHit theAimhit = null;
        if (InputSoldierController.GetAimHit(out theAimhit))
        {
            return theAimhit.point;
        }
        return Vector3.zero;
    }


    public virtual bool CanDrag
    {
        get { return canDrag; }
        set { canDrag = value; }
    }

    public void OnDrag(GameObject go, Vector2 delta)
    {
        // Drags do nothing while the game is paused (timeScale 0) or when CanDrag is false.
        if (Time.timeScale > 0f && CanDrag)
        {
            // On each axis, movement between -1 and 1 leaves the angle at 0, so tiny jitter is
            // ignored. The divisor is dpi × 1.5, or 200 when dpi is unknown; at 320 dpi a
            // horizontal delta of 24 gives 24 / 480 = 0.05. Vertical deltas have their sign
            // flipped before becoming the X angle.
            float angleY = 0;
            float angleX =0;
            //横向
            if (delta.x >= 1) //向左滑
            {
                angleY = delta.x/(dpi > 0 ? dpi*1.5f : 200);
            }

            if (delta.y >= 1) //向下滑
            {
                angleX = (delta.y * -1)/(dpi > 0 ? dpi * 1.5f : 200);
            }

            if (delta.x <= -1)
            {
                angleY = delta.x/(dpi > 0 ? dpi * 1.5f : 200);
            }

            if (delta.y <= -1)
            {
                angleX = (delta.y * -1)/(dpi >0 ?dpi*1.5f:200);
            }
            Rotate(new Vector3(angleX, angleY, 0), 1f);
        }
    }

    private void Rotate(Vector3 offset, float t)
    {
        //控制瞄准镜转动
        SingletonScript<CameraAction>.Instance.Rotate(offset, t);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public override void ChangeState(CombatantStateType itemStateType, params object[] messages)
    {
        switch (itemStateType)
        {
            case CombatantStateType.Attack:
                // An attack is refused while the carrier is dead or reloading; otherwise the state
                // restarts with the given messages.
                if(CurrentEnum!=CombatantStateType.Die && CurrentEnum!=CombatantStateType.Reload)
                {
                     RestartWithState(itemStateType, messages);
                }
                break;
            default:
                base.ChangeState(itemStateType, messages);
                break;
        }
    }

    //发射子弹
    public override IEnumerator AttackC()
    {
       
        // Entering attack switches from the idle to the aim HUD, narrows the field of view to 40,
        // spins the rotater and starts the gatling sound.
        Singleton<TaskManager>.Instance.Submit(new UIShowIdleUITask(false));
        Singleton<TaskManager>.Instance.Submit(new UIShowAimUITask(true));
        SingletonScript<ShooterGameTricker>.Instance.strafeFov = 40;
        rotater.start = true;
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_gatlin", false);
        // A 0.3 second spin-up comes before the first shot.
        yield return new WaitForSeconds(0.3f);
        // Each pass drains weapon.Use inline, so its waits pass up through this coroutine, and the
        // extra yield null stops the loop from spinning within one frame when there is no weapon.
        while (Attacking)
        {
            if (weapon != null)
            {
                IEnumerator use = weapon.Use(this);
                while (use.MoveNext())
                {
                    yield return use.Current;
                }
            }

            yield return null;
        }
        // After the loop, the sound, rotater, field of view (55) and HUD are restored, and the
        // behavior tree input is set back to Aim.
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_gatlin");
        rotater.start = false;
        behaviorTree.input.CurrentEnum = CombatantStateType.Aim;
        SingletonScript<ShooterGameTricker>.Instance.strafeFov = 55;
        Singleton<TaskManager>.Instance.Submit(new UIShowIdleUITask(true));
        Singleton<TaskManager>.Instance.Submit(new UIShowAimUITask(false));
        yield return null;
    }

    /// <summary>
    /// Performs the same restore as the end of AttackC, and setting Attacking to false makes
    /// AttackC's loop stop at its next check.
    /// </summary>
    public IEnumerator AttackCTran()
    {
        Singleton<TaskManager>.Instance.Submit(new UIShowIdleUITask(true));
        Singleton<TaskManager>.Instance.Submit(new UIShowAimUITask(false));
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_gatlin");
        rotater.start = false;
        Attacking = false;
        SingletonScript<ShooterGameTricker>.Instance.strafeFov = 55;
        yield return null;
    }

    /// <summary>
    /// 换弹CD
    /// </summary>
    public override IEnumerator ReloadC(IWeapon weapon)
    {
        WeaponInfo weaponInfo = weapon.GetWeaponInfo();
        // Reloading only happens when the magazine is not full; with cart 30 and currentCart 12 it
        // waits rld seconds and then sets currentCart to 30. A full magazine just yields once.
        if (weaponInfo.currentCart < weaponInfo.cart)
        {
            float reloadTime = weaponInfo.rld;
            Singleton<TaskManager>.Instance.Submit(new UIPlayerReloadTask(true, reloadTime));
            yield return new WaitForSeconds(reloadTime);
            Singleton<TaskManager>.Instance.Submit(new UIPlayerReloadTask(false, 0f));//换弹结束

            weaponInfo.currentCart = weaponInfo.cart;
            // The ring sprite is hidden once the reload finishes.
            GameObjectPool.Instance.FindComponent<UISprite>("war_01_ring_02").enabled = false;
            UpdateCart();
        }
        else
        {
            yield return null;
        }
    }

    //后坐力
    public override void Recoil(IWeapon weapon)
    {
        //攻击效果
        Singleton<TaskManager>.Instance.Submit(new UICrossHairScaleTask());

        // Each recoil adds a crosshair pulse and a 0.1 camera kick.
        SingletonScript<CameraAction>.Instance.Recoil(0.1f);
        UpdateCart();
    }

    public override void Damage(IWeapon weapon)
    {
        AbsShooterHit theAimhit = null;
        if (InputSoldierController.GetAimHit(out theAimhit))
        {
            // Damage goes to whatever is under the crosshair when this runs, not when the attack
            // began, and og_shot_count is incremented even on a miss.
            SingletonScript<GameManager>.Instance.Attack(theAimhit.gameObject, this.gameObject, theAimhit);
        }
        Singleton<GameContext>.Instance.og_shot_count++;
        UpdateCart();
    }

    private void UpdateCart()
    {
        
        // The HUD-facing ammo values are published under og_cart_current and og_cart.
        Singleton<GameContext>.Instance.SetKv("og_cart_current",weapon.GetWeaponInfo().currentCart);
        Singleton<GameContext>.Instance.SetKv("og_cart", weapon.GetWeaponInfo().cart);
    }

    private bool attacking = false;
    /// <summary>
    ///  是否 正在攻击
    /// </summary>
    public bool Attacking
    {
        get { return attacking; }
        set { attacking = value; }
    }
    /// <summary>
    /// 状态转换了
    /// </summary>
    public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input)
    {
        IEnumerator routine = null;
        switch (stateType)
        {
            // Only the Attack state has a transition routine; other states yield once.
            case CombatantStateType.Attack:
                routine = AttackCTran();
                break;
            default:
                break;
        }

        if (routine!=null)
        {
            while (routine.MoveNext())
            {
                yield return routine.Current;
            }
        }
        else
            yield return null;
    }

    /// <summary>
    /// 子类覆盖
    /// </summary>
    public override void OnArrive(IBlindage blindage)
    {
        // The cast throws if the blindage is not an AbsBlindage.
        AbsBlindage theOne = (AbsBlindage)blindage;
        SingletonScript<CameraAction>.Instance.SetBlindageInfo(theOne.blindageInfo);

        // Arriving at a blindage hides these four buttons and their boxes before the base arrival
        // logic runs.
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52box", false));
        Singleton<TaskManager>.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51box", false));
        base.OnArrive(blindage);
    }

    private bool isShield;

    public void Shield()
    {
        // The shield can start only when the cooldown ticker has stopped and no shield is active.
        if (!messageTickers.IsRunning(MessageType.Shield) && !isShield )
        {
            StartCoroutine(ShieldC());
        }
    }

    public IEnumerator ShieldC()
    {
        shieldGo.animation.Play("up_01", PlayMode.StopAll);
        // The cooldown starts at the same moment the shield goes up, so the shield duration counts
        // toward the cooldown.
        messageTickers.Trigger(MessageType.Shield);
        isShield = true;
        yield return new WaitForSeconds(Singleton<GameContext>.Instance.player_shield_time);
        isShield = false;
        shieldGo.animation.Play("down_01", PlayMode.StopAll);
    }

    public override void OnValueDictChange<T>(string key, ref T value, T oldValue,  AbsOperator valueOperator =null)
    {
        // While the shield is active, each HP change is scaled by (1 − player_shield_def) and the
        // result is truncated. For example, old 100 and new 59 with def 0.25 gives hurt 41,
        // (int)(0.75 × 41) = 30, so the HP becomes 70. An increase is scaled the same way, so
        // healing 40 becomes 30.
        if ("CURRENT_HP".Equals(key) && isShield)
        {
            //修改减少伤害
            int h = Convert.ToInt32(value);
            int o = Convert.ToInt32(oldValue);

            int hurt= o-h;
            hurt = (int)((1 - Singleton<GameContext>.Instance.player_shield_def)*hurt);
            T newOne = (T) Convert.ChangeType((o - hurt), typeof (T));
            value = newOne;
            base.OnValueDictChange(key, ref value, oldValue,valueOperator);
        }
        else
        {
            base.OnValueDictChange(key, ref value, oldValue, valueOperator);
        }
    }

    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input)
    {
        // The state is recorded in GameContext before the base tick routine runs.
        Singleton<GameContext>.Instance.playerState = stateType;
        IEnumerator routine = base.OnTick(stateType,input);
        while (routine.MoveNext())
        {
            yield return routine.Current;
        }
    }

    public override bool IsShowDamage()
    {
        // Damage numbers are never shown for the player's carrier.
        return false;
    }

    /// <summary>
    /// 连击
    /// </summary>
    public virtual void OnComboTrigger()
    {
        // Forwards the combo trigger to the player tag's combo counter.
        playerTag.combo.ComboTrigger();
    }
}
