/*
 * Base behaviour for combatants that a behaviour tree drives through states: OnTick maps each
 * CombatantStateType to a coroutine, and subclasses supply most of those coroutines. Awake
 * registers computed values such as ATK, HP and CURRENT_HP in the value dictionary. Every
 * CURRENT_HP change passes through OnValueDictChange, which shows a floating damage label, counts
 * kills and restarts the tree in the Die state. GotoC moves the combatant between covers with the
 * NavMeshAgent and keeps the shared blindage field and its event subscription in step. isCri and
 * running are state shared across calls: the ATK getter writes isCri, and GotoC's loops watch
 * running.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Shooter.Skills;

/// <summary>
/// 角色控制，如掩体，战士，载体
/// </summary>
public abstract class AbsCombatantController : AbsItemController<CombatantStateType>, IShirker, ICombatant, ISkillUser, IWeaponHolder
{
	/// <summary>
	/// 头部tag
	/// </summary>
	public const string HIT_TAG_HEAD = "Head";
	/// <summary>
	/// 身体tag
	/// </summary>
	public const string HIT_TAG_BODY = "Body";
	/// <summary>
	/// 双腿tag
	/// </summary>
	public const string HIT_TAG_LEGS = "Legs";

	/// <summary>
	/// 角色信息
	/// </summary>
	public Jalrinor.Excel.CharacterInfo characterInfo;

	/// <summary>
	/// 武器
	/// </summary>
	public AbsWeapon weapon;

	/// <summary>
	/// 技能
	/// </summary>
	public List<AbsSkill> skills = new List<AbsSkill>();

	/// <summary>
	/// 具备的武器集合
	/// </summary>
	public List<AbsWeapon> weapons = new List<AbsWeapon>();

	/// <summary>
	/// 当前掩体
	/// </summary>
	public AbsBlindage blindage;

	/// <summary>
	/// Filled in Awake from the same GameObject; GotoC enables it and sets its destination.
	/// </summary>
	public UnityEngine.NavMeshAgent navMeshAgent;

	/// <summary>
	/// Filled in Awake from the same GameObject.
	/// </summary>
	public CombatantAnimation combatantAnimation;

	/// <summary>
	/// Released by DisappearC and DisappearFailedC.
	/// </summary>
	public GameObjectRecycle.GoRecycleItem recycleItem;

	/// <summary>
	/// Rewritten on every read of ATK, and IS_CRI returns it, so IS_CRI only reflects a roll when
	/// read after ATK.
	/// </summary>
	public bool isCri = false;

	/// <summary>
	/// Set true at the start of GotoC and false at its end; both GotoC wait loops stop as soon as
	/// it is cleared.
	/// </summary>
	protected bool running = false;
	/// <summary>
	/// Set by RandomAimPosition; GetAimPosition returns Vector3.zero while it is null.
	/// </summary>
	public Transform aimTrans;

	public abstract IEnumerator IdleC();
	public abstract IEnumerator StandC();
	public abstract IEnumerator CrouchC();
	public abstract IEnumerator ChangeC();
	public abstract IEnumerator ReloadC(IWeapon weapon);
	public abstract IEnumerator ShowC(IBlindage blindage);
	public abstract IEnumerator HideC(IBlindage blindage);
    /// <summary>
    /// GotoC calls these in a fixed order: OnLeave for the old cover, OnGoto on every frame of
    /// travel, OnPreArrive once the path ends, then OnArrive after turning.
    /// </summary>
    public abstract void OnLeave(IBlindage blindage);
	public abstract void OnGoto(IBlindage blindage);
	public abstract IEnumerator OnPreArrive(IBlindage blindage);
    public abstract void OnArrive(IBlindage blindage);
	public abstract IEnumerator AttackC();
	public abstract IEnumerator AimC();
	public abstract IEnumerator UseSkillC(AbsSkill skill);
	
	/// <summary>
	/// Both scales start at 1, so ATK and HP read unscaled until a scale is changed.
	/// </summary>
	public override void Awake() {
		base.Awake();
		this.selfTransform = this.transform;
		combatantAnimation = this.GetComponent<CombatantAnimation>();
		navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
		this.Set<float>("SCALE_ATK", 1);
		this.Set<float>("SCALE_HP", 1);
        // Needs weapon set. Example: cri 25 gives a 0.25 crit chance. dmg 100 with dmg_range 0.1
        // rolls between 90 and 110, is multiplied by SCALE_ATK and by 2 on a crit (180 to 220),
        // then truncated to int.
        this.valueDict.Register("ATK", () => {
			float rate = 1;
			if (UnityEngine.Random.value <= ((float)(weapon.weaponInfo.cri / 100f))) {
				isCri = true;
				rate = 2;
			} else {
				isCri = false;
				rate = 1;
			}
			return (int)(UnityEngine.Random.Range(weapon.weaponInfo.dmg * (1 - weapon.weaponInfo.dmg_range), weapon.weaponInfo.dmg * (1 + weapon.weaponInfo.dmg_range)) * this.Get<float>("SCALE_ATK") * rate);
		});
		this.valueDict.Register("IS_CRI", () => {
			return isCri;
		});
		this.valueDict.Register("CURRENT_HP", () => {
			return this.characterInfo.currentHp;
		}, (value) => {
			this.characterInfo.currentHp = value;
		});
		// Reads return the stored base hp times SCALE_HP, and writes divide by it. Example:
		// SCALE_HP 1.5 and hp 200 read as 300; writing 300 stores 200.
		this.valueDict.Register("HP", () => (int)(characterInfo.hp * this.Get<float>("SCALE_HP")), (value) => {
			characterInfo.hp = (int)((float)value / this.Get<float>("SCALE_HP"));
		});
		// Reads POWER from the current Target's own value dictionary.
		this.valueDict.Register("TARGET_POWER", () => {
			return this.Target.Get<int>("POWER");
		});
		this.valueDict.Register("POWER", () => {
			return this.characterInfo.power;
		});
	}
	
	/// <summary>
	/// Ignores null and already-listed skills. Passive skills are started here; other skills are
	/// only registered and given this user.
	/// </summary>
	public virtual void AddSkill(AbsSkill skill) {
		if (!this.skills.Contains(skill) && skill != null) {
			skill.user = this;
			if (skill is AbsPassiveSkill) {
				skill.Start();
			}
			this.skills.Add(skill);
		}
	}

	/// <summary>
	/// Null and unlisted skills are ignored.
	/// </summary>
	public virtual void RemoveSkill(AbsSkill skill) {
		if (this.skills.Contains(skill) && skill != null) {
			this.skills.Remove(skill);
		}
	}

	/// <summary>
	/// Returns the first skill in list order that is a T, including subclasses of T, or null if
	/// none is.
	/// </summary>
	public virtual T FindSkill<T>() where T : AbsSkill {
		for (int i = 0; i < this.skills.Count; ++i) {
			var skill = this.skills[i];
			if (skill is T) {
				return skill as T;
			}
		}
		return null;
	}

	/// <summary>
	/// An index at or past Count, or an empty list, gives null.
	/// </summary>
	public virtual AbsSkill GetSkill(int index) {
		if (this.skills != null && this.skills.Count > 0 && this.skills.Count > index) {
			return this.skills[index];
		}
		return null;
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the pick is 0 to Count-1; with no skills
	/// it is Range(0,0) = 0, and GetSkill returns null.
	/// </summary>
	public virtual AbsSkill RandomSkill() {
		return GetSkill(UnityEngine.Random.Range(0, this.skills.Count));
	}

	/// <summary>
	/// Matches by exact runtime type, not by reference, so another instance of the same skill class
	/// gives the same index; returns -1 when nothing matches.
	/// </summary>
	public virtual int GetSkillIndex(AbsSkill skill) {
		for (int i = 0; i < this.skills.Count; ++i) {
			var s = this.skills[i];
			if (s.GetType() == skill.GetType()) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index 0–2 reads the cooldown of UseSkill1–3 from the message tickers and is ready at 100%;
	/// any other index is never available.
	/// </summary>
	public virtual bool IsSkillAvailable(int index) {
		switch (index) {
			case 0: return this.messageTickers.CountDownPercent(MessageType.UseSkill1) >= 1;
			case 1: return this.messageTickers.CountDownPercent(MessageType.UseSkill2) >= 1;
			case 2: return this.messageTickers.CountDownPercent(MessageType.UseSkill3) >= 1;
		}
		return false;
	}

	/// <summary>
	/// Heal, grenade and rpg skills map to their own message types; every other skill falls to
	/// UseSkillPassive.
	/// </summary>
	public virtual MessageType GetSkillType(int index) {
		var skill = GetSkill(index);
		return ShooterMessageHelper.OnType<MessageType>(skill)
			.Case<HealSkill>(theSkill => MessageType.UseHeal)
			.Case<GrenadeSkill>(theSkill => MessageType.UseGrenade)
			.Case<RpgSkill>(theSkill => MessageType.UseRpg)
			.Default(() => MessageType.UseSkillPassive)
			.result;
	}

	/// <summary>
	/// Advances the tickers each frame; IsSkillAvailable reads their countdowns.
	/// </summary>
	public virtual void Update() {
		if (this.messageTickers != null) {
			this.messageTickers.Update();
		}
	}

	/// <summary>
	/// Forwards destruction to every listed skill.
	/// </summary>
	public virtual void OnDestroy() {
		for (int i = 0; i < this.skills.Count; ++i) {
			this.skills[i].OnDestroy();
		}
	}

    /// <summary>
    /// Damaged has an empty handler here. CanKill answers true when the damage reaches current hp
    /// (currentHp 30, damage 30 → true) and false without characterInfo. IsShow answers true. Other
    /// messages go to the base.
    /// </summary>
    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages) {
        switchMessage.Case<AbsCombatantController, AbsShooterHit>(MessageType.Damaged, (item, hit) => {

		})
		.Case<int, bool>(MessageType.CanKill, damage => {
			if (this.characterInfo != null && this.characterInfo.currentHp <= damage) {
				return true;
			}
			return false;
		})
		.Case<bool>(MessageType.IsShow, () => {
			return true;
		});
        base.Handle(source, switchMessage, messages);
    }

	/// <summary>
	/// Reading ATK here rolls a fresh value, and with it isCri, then scales it by hit location.
	/// Skinned hits use the tag: 1.5× for the head, 0.5× for the legs. Other hits use the bone
	/// object name, where only the head changes. Example: 101 on the head becomes 151. Other keys
	/// go to the base.
	/// </summary>
	public override T GetWithParams<T>(string key, params object[] objects) {
		if ("ATK".Equals(key)) {
			var atk = this.Get<int>(key);
			ShooterMessageHelper.OnType(objects)
				.Case<AbsShooterHit>(hit => {
					if (hit is ShooterSkinnedMeshHit) {
						var skinned = (ShooterSkinnedMeshHit)hit;
						switch (skinned.hitTag) {
							case AbsCombatantController.HIT_TAG_HEAD: atk = (int)(1.5f * atk); break;
							case AbsCombatantController.HIT_TAG_BODY: break;
							case AbsCombatantController.HIT_TAG_LEGS: atk = (int)(0.5f * atk); break;
						}
					} else {
						switch (hit.gameObject.name) {
							case "Bip001 Head": atk = (int)(1.5f * atk); break;
							case "Bip001 Spine1": break;
						}
					}
				});
			return (T)Convert.ChangeType(atk, typeof(T));
		}
		return base.GetWithParams<T>(key, objects);
	}

	public virtual bool IsShowDamage() {
		return true;
	}

    /// <summary>
    /// Only CURRENT_HP is handled. valueOperator must be non-null, since its messages are read.
    /// delta is old minus new, so 100→70 shows 30 and healing shows a negative number.
    /// </summary>
    public override void OnValueDictChange<T>(string key, ref T value, T oldValue = default(T), AbsOperator valueOperator = null) {
		if ("CURRENT_HP".Equals(key)) {
            //显示血量
            var damageObj = GameObjectPool.Instance.Find("damage");
            var label = ResManager.InstantiateComponent<UILabel>(damageObj);
            var anchor = label.GetComponent<UIAnchor>();
            var anchorTween = label.GetComponent<TweenAnchor>();
			var current = Convert.ToInt32(value);
			var last = Convert.ToInt32(oldValue);
			var delta = last - current;
			bool isHead = false;
            // Default label spot is one unit above the combatant; it is replaced by the hit point
            // when the messages carry a hit and a crit flag.
            Vector3 worldPoint = this.selfTransform.position + new Vector3(0, 1, 0);
			ShooterMessageHelper.OnType(valueOperator.messages).Case<AbsShooterHit, bool>((hit, isCri) => {
				if (!this.IsShowDamage()) {
					return;
				}
				worldPoint = hit.point;
				if (hit is ShooterSkinnedMeshHit)
				{
					var skinned = (ShooterSkinnedMeshHit)hit;
					switch (skinned.hitTag)
					{
					    case AbsCombatantController.HIT_TAG_HEAD:
							int hp = this.Get<int>("CURRENT_HP");
							// Counts a headshot kill when this hit's damage is at least the
							// CURRENT_HP read here and that value is positive; the headshot sprite
							// is then shown for 2 seconds.
							if (delta >= hp && hp > 0) {
								GameContext.Instance.og_head_shot ++;
								var clip = GameObjectPool.Instance.FindComponent<UISprite>("combo_01_headshot");
								clip.enabled = true;
								Handler.Instance.HandleDelay(message => {
									if (clip != null) {
										clip.enabled = false;
									}
								}, 2);
							}
					    	break;
					    case AbsCombatantController.HIT_TAG_BODY: break;
					    case AbsCombatantController.HIT_TAG_LEGS: break;
					}
				} else {
					switch (hit.gameObject.name)
					{
					    case "Bip001 Head":
							// isHead is set only on this path, so the yellow colour and the kill
							// sound apply to hits on the named head bone.
							isHead = true;
							int hp = this.Get<int>("CURRENT_HP");
							if (delta >= hp && hp > 0) {
								GameContext.Instance.og_head_shot ++;
								var clip = GameObjectPool.Instance.FindComponent<UISprite>("combo_01_headshot");
								clip.enabled = true;
								Handler.Instance.HandleDelay(message => {
									if (clip != null) {
										clip.enabled = false;
									}
								}, 2);
							}
					    	break;
					    case "Bip001 Spine1": break;
					    case AbsCombatantController.HIT_TAG_LEGS: break;
					}
				}

				// Priority: crit red, then head yellow, then white.
				if (isCri) {
					label.color = Color.red;
				} else if (isHead) {
					label.color = Color.yellow;
				} else {
					label.color = Color.white;
				}

			});
			label.text = delta.ToString();
            // The anchor takes fractions of the screen, so a screen point of x=480 on a 960-wide
            // screen becomes 0.5.
            var anchorOffset = UnityEngine.Camera.mainCamera.WorldToScreenPoint(worldPoint);
			anchor.relativeOffset.x = anchorOffset.x / Screen.width;
			anchor.relativeOffset.y = anchorOffset.y / Screen.height;
			anchorTween.duration = 0.3f;
			var fromX = anchor.relativeOffset.x;
			var fromY = anchor.relativeOffset.y;
			// The first stage drifts the label up by 4–6% of screen height and up to 2% sideways
			// over 0.3 s.
			var offsetX = UnityEngine.Random.Range(-0.02f, 0.02f);
			var offsetY = 0.05f + UnityEngine.Random.Range(-0.01f, 0.01f);
			anchorTween.from.x = fromX;
			anchorTween.from.y = fromY;
			anchorTween.to.x = fromX + offsetX;
			anchorTween.to.y = fromY + offsetY;
			// The scale pops from a random 0.8–1.2 to 1.6–2, with the same value on both axes to
			// keep the aspect ratio.
			if (IsShowDamage()) {
				var tween = label.GetComponent<TweenStretchRelative>();
				tween.duration = 0.3f;
				tween.from.x = UnityEngine.Random.Range(0.8f, 1.2f);
				tween.from.y = tween.from.x;
				tween.to.x = UnityEngine.Random.Range(1.6f, 2f);
				tween.to.y = tween.to.x;
				tween.ResetToBeginning();
				tween.enabled = true;
				label.enabled = true;
				label.GetComponent<TweenAnchor>().enabled = true;
			}
			// Death is current ≤ 0. The kill counters are skipped for InputSoldierController and
			// InputCarrierController. The hit messages are passed on so DieC receives them.
			if (current <= 0) {
                if (isHead) {
					ShooterSoundManager.Instance.PlayEffect("fx_headshot");
                }
				if (!(this is InputSoldierController || this is InputCarrierController)) {
					ShooterMessageHelper.OnType(valueOperator.messages)
						.Case<OilDrumController>(oilDrum => {
							GameContext.Instance.og_oildrum_killed ++;
						})
						.Case<GrenadeSkill>(grenade => {
							GameContext.Instance.og_grenade_killed ++;
							GameContext.Instance.st_grenade_kill ++;
						})
            			.Case<BomberSkill>(bomber => {
							GameContext.Instance.og_bomber_killed ++;
							GameContext.Instance.st_bomber_kill ++;
						});
				}
				this.RestartWithState(CombatantStateType.Die, valueOperator.messages);
			}
			// The second stage starts after the first 0.3 s: it drifts further sideways, falls
			// back to the start height and fades out.
			if (IsShowDamage()) {
				Handler.Instance.HandleDelay(message => {
					if (label != null) {
						anchorTween.enabled = false;
						anchorTween.from.x = fromX + offsetX;
						anchorTween.from.y = fromY + offsetY;
						anchorTween.to.x = fromX + offsetX + offsetX;
						anchorTween.to.y = fromY;
						anchorTween.ResetToBeginning();
						anchorTween.enabled = true;
						var alpha = label.GetComponent<TweenAlpha>();
						alpha.duration = 0.3f;
						alpha.ResetToBeginning();
						alpha.enabled = true;
					}
				}, 0.3f);
			}
            // Destroys the label at 0.6 s, after both 0.3 s stages; the null check covers a label
            // already destroyed.
            Handler.Instance.HandleDelay(message => {
                if (label != null) {
				    GameObject.Destroy(label.gameObject);
				}
            }, 0.6f);
		}
	}

	/// <summary>
	/// Waits one frame and does nothing else.
	/// </summary>
	public virtual IEnumerator Init() {
		yield return null;
	}

	/// <summary>
	/// Leaves and forgets the current cover before rolling a drop.
	/// </summary>
	public virtual IEnumerator DieC(params object[] messageParams) {
		if (blindage != null) {
			blindage.OnLeave(this);
			blindage = null;
		}

		this.Drop();
        yield return null;
    }

	/// <summary>
	/// Asks the mission for a drop id; null or empty means no drop. Otherwise the item icon and
	/// text are shown for 0.8 s.
	/// </summary>
	public virtual void Drop() {
		var itemId = SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.Drop();
		if (!string.IsNullOrEmpty(itemId)) {
			var us = GameObjectPool.Instance.FindComponent<UISprite>("drop_item");
			var ul = GameObjectPool.Instance.FindComponent<UILabel>("drop_item_txt");
			var itemInfo = ShooterData.Instance.GetItemInfo(itemId);
			NGUIRes.SetIcon(us, itemInfo.icon, true);
			us.enabled = true;
			ul.enabled = true;
			Handler.Instance.HandleDelay(message => {
				if (us != null) {
					us.enabled = false;
				}
				if (ul != null) {
					ul.enabled = false;
				}
			}, 0.8f);
		}
	}

	/// <summary>
	/// Records the trigger key in GameContext, then returns the object to its recycle pool.
	/// </summary>
	public virtual IEnumerator DisappearC(params object[] messageParams) {
		GameContext.Instance.SetKv<string>("tmp_event_trigger", "Disappear");
        this.recycleItem.Release();
		yield return null;
	}

	/// <summary>
	/// Same as DisappearC but with a different trigger value.
	/// </summary>
	public virtual IEnumerator DisappearFailedC(params object[] messageParams) {
		GameContext.Instance.SetKv<string>("tmp_event_trigger", "Disappear_failed");
        this.recycleItem.Release();
		yield return null;
	}

	public IWeapon CurrentWeapon() {
		return this.weapon;
	}

	/// <summary>
	/// The as-cast turns any weapon that is not an AbsWeapon into null.
	/// </summary>
	public virtual void ChangeWeapon(IWeapon weapon) {
		this.weapon = weapon as AbsWeapon;
	}

	public virtual void AddWeapon(IWeapon weapon) {
		weapons.Add(weapon as AbsWeapon);
	}

	/// <summary>
	/// The setter uses a hard cast, so a non-AbsBlindage value throws InvalidCastException; null is
	/// accepted.
	/// </summary>
	public IBlindage CurrentBlindage {
		set {
			this.blindage = (AbsBlindage) value;
		}
		
		get {
			return blindage;
		}
	}

	/// <summary>
	/// Steps the subclass coroutine inside this one, so callers see each of its yields.
	/// </summary>
	public virtual IEnumerator Show() {
		var coroutine = ShowC(CurrentBlindage);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}

	public virtual IEnumerator Hide() {
		var coroutine = HideC(CurrentBlindage);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}

	/// <summary>
	/// Moves to the previous cover (LastBlindage); nothing happens without a current cover.
	/// </summary>
	public virtual IEnumerator GotoLeft() {
		if (blindage != null) {
			var coroutine = GotoC(blindage.LastBlindage);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		}
	}

	/// <summary>
	/// Moves to the next cover (NextBlindage); nothing happens without a current cover.
	/// </summary>
	public virtual IEnumerator GotoRight() {
		if (blindage != null) {
			var coroutine = GotoC(blindage.NextBlindage);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		}
	}

	/// <summary>
	/// A null or unavailable target skips all movement, and running is still reset at the end.
	/// </summary>
	public virtual IEnumerator GotoC(IBlindage targetBlindage) {
		running = true;
		if (targetBlindage != null && targetBlindage.IsAvailable) {
			// Unsubscribes from the old cover's events before leaving, so its Die event no longer
			// clears the new blindage.
			if (this.blindage != null) {
				this.blindage.onItemEvent -= this.OnBlindageEvent;
				this.blindage.OnLeave(this);
				this.OnLeave(this.blindage);
			}
			targetBlindage.OnPreArrive(this);
			((AbsBlindage)targetBlindage).onItemEvent += this.OnBlindageEvent;
			var absBlindage = (AbsBlindage) targetBlindage;
			blindage = absBlindage;
			navMeshAgent.enabled = true;
			navMeshAgent.SetDestination(absBlindage.shirkerPosition.position);
			yield return null;
			// Waits one frame plus 0.2 s before polling, giving the agent time to compute a path.
			yield return new WaitForSeconds(0.2f);
			// Travel continues while the remaining distance is Infinity (not yet known), the path
			// is incomplete or more than 0.1 away. It also ends when the state leaves Goto or
			// running is cleared.
			while(running && IsGoto(this.CurrentEnum) && absBlindage != null && this.selfTransform != null && (navMeshAgent.remainingDistance == Mathf.Infinity || (!(navMeshAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathComplete && navMeshAgent.remainingDistance <= 0.1f)))) {
				targetBlindage.OnGoto(this);
				this.OnGoto(targetBlindage);
				yield return null;
			}
			if (targetBlindage != null) {
				targetBlindage.OnArrive(this);
			}
			var coroutine = this.OnPreArrive(targetBlindage);
			if (coroutine != null) {
				while (coroutine.MoveNext()) {
					yield return coroutine.Current;
				}
			}
			// Turns toward the cover's rotation, lerping by deltaTime / changeLegRotateTime each
			// frame until within 5 degrees.
			var targetRotation = this.TargetRotation(absBlindage);
			while (running && IsGoto(this.CurrentEnum) && this.selfTransform != null && absBlindage != null && Quaternion.Angle(this.selfTransform.rotation, targetRotation) > 5f) {
				this.selfTransform.rotation = Quaternion.Lerp(this.selfTransform.rotation, targetRotation, Time.deltaTime / ShooterGameTricker.Instance.changeLegRotateTime);
				yield return null;
			}
			this.OnArrive(targetBlindage);
		}
		running = false;
		yield return null;
	}

    /// <summary>
    /// Only a Die event from the cover currently held clears blindage; other events and other
    /// covers are ignored.
    /// </summary>
    public virtual void OnBlindageEvent(AbsItemController<BlindageStateType> combatant, BlindageStateType combatantType) {
		var type = combatantType;
		switch (type) {
			case BlindageStateType.Die: {
				if (this.blindage == combatant) {
					this.blindage = null;
				}
				break;
			}
		}
    }


    /// <summary>
    /// Reload and Goto need a first message of the right type; without one, no coroutine runs and
    /// onItemEvent is not raised. UseSkill casts its first message directly. onItemEvent fires
    /// before the state coroutine starts.
    /// </summary>
    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input) {
		IEnumerator coroutine = null;
		switch (stateType) {
			case CombatantStateType.Attack: coroutine = AttackC(); break;
			case CombatantStateType.Aim: coroutine = AimC(); break;
			case CombatantStateType.Crouch: coroutine = CrouchC(); break;
			case CombatantStateType.Stand: coroutine = StandC(); break;
			case CombatantStateType.Change: coroutine = ChangeC(); break;
			case CombatantStateType.Reload: {
				if (input.messages != null && input.messages.Length >= 1 && input.messages[0] is IWeapon) {
					coroutine = ReloadC((IWeapon)input.messages[0]);
				}
				break;
            }
			case CombatantStateType.Goto: {
				if (input.messages != null && input.messages.Length >= 1 && input.messages[0] is AbsBlindage) {
					coroutine = GotoC((AbsBlindage)input.messages[0]);
				}
				break;
            }
            case CombatantStateType.Idle: coroutine = IdleC(); break;
            case CombatantStateType.Init: coroutine = Init(); break;
            case CombatantStateType.Die: coroutine = DieC(input.messages); break;
            case CombatantStateType.Disappear: coroutine = DisappearC(input.messages); break;
            case CombatantStateType.DisappearFailed: coroutine = DisappearFailedC(input.messages); break;
            case CombatantStateType.UseSkill: coroutine = UseSkillC((AbsSkill)input.messages[0]); break;
        }
		if (coroutine != null) {
			if (onItemEvent != null) {
				onItemEvent(this, stateType);
			}
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		} else {
			yield return null;
		}
	}

	public bool IsGoto(CombatantStateType stateType) {
		return stateType == CombatantStateType.Goto;
	}

	/// <summary>
	/// 后坐力
	/// </summary>
	public virtual void Recoil(IWeapon weapon) {
		
	}
	
	public virtual void Damage(IWeapon weapon) {
		
	}
	
	public virtual bool IsShowFire() {
		return true;
	}
	
	public virtual bool IsShowTrajectory() {
		return true;
	}
	
	/// <summary>
	/// Goes through a state change with the weapon as message, so OnTick reaches ReloadC.
	/// </summary>
	public virtual void Reload(IWeapon weapon) {
		this.ChangeState(CombatantStateType.Reload, weapon);
	}

    /// <summary>
    /// Resets all four state enums to None and clears messages and coroutines before restarting the
    /// tree, then stops every skill.
    /// </summary>
    public virtual void Restart() {
		if (behaviorTree != null && behaviorTree.input != null) {
			this.behaviorTree.StopBt();
			this.behaviorTree.input.LastEnum = CombatantStateType.None;
			this.behaviorTree.input.CurrentEnum = CombatantStateType.None;
			this.behaviorTree.input.RunningEnum = CombatantStateType.None;
			this.behaviorTree.input.NextEnum = CombatantStateType.None;
			this.behaviorTree.input.messages = null;
			this.behaviorTree.currentNode = null;
			this.behaviorTree.currentTickCoroutine = null;
			this.behaviorTree.currentTransitionCoroutine = null;
			this.behaviorTree.StartBt();
		}
		for (int i = 0; i < this.skills.Count; ++i) {
			this.skills[i].Stop();
		}
	}

	/// <summary>
	/// Ignored when Die is the last, current or next state, so nothing can replace a death and a
	/// second Die request is dropped. Otherwise the tree restarts with the given state queued as
	/// next.
	/// </summary>
	public override void RestartWithState(CombatantStateType itemStateType, params object[] messages) {
        if (behaviorTree != null && behaviorTree.input != null && behaviorTree.input.LastEnum != CombatantStateType.Die && behaviorTree.input.CurrentEnum != CombatantStateType.Die && behaviorTree.input.NextEnum != CombatantStateType.Die) {
			this.behaviorTree.StopBt();
			this.behaviorTree.input.RunningEnum = CombatantStateType.None;
			this.behaviorTree.input.NextEnum = itemStateType;
			this.behaviorTree.input.messages = messages;
			this.behaviorTree.currentNode = null;
			this.behaviorTree.currentTickCoroutine = null;
			this.behaviorTree.currentTransitionCoroutine = null;
			this.behaviorTree.StartBt();		
        }
    }

	/// <summary>
	/// Aims at a random body transform of the Target; nothing changes without one.
	/// </summary>
	public virtual void RandomAimPosition() {
		if (Target != null) {
			aimTrans = Target.RandomBody();
		}
	}

	public virtual Vector3 GetAimPosition() {
		return aimTrans == null ? Vector3.zero : aimTrans.position;
	}

    /// <summary>
    /// GotoC calls this only with a non-null cover; the result is the cover's own world rotation.
    /// </summary>
    public virtual Quaternion TargetRotation(AbsBlindage targetBlindage) {
		if (targetBlindage == null) {
			return default(Quaternion);
		}
		return targetBlindage.transform.rotation;
	}
}
