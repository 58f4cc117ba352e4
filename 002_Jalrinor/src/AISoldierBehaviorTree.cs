/*
 * Builds and runs a soldier's behavior tree. Awake fills a selector root whose children are tried
 * in order: a pause node comes first, then boss-only nodes that react to the player's state, then
 * one or more nodes per CombatantStateType value. Each child pairs an evaluater, which decides
 * whether it runs, with a ticker, which drives the controller through that state. Evaluaters and
 * tickers share the ItemInput: NextEnum, RunningEnum, tags and messages written by one node are
 * read by others. Message-based nodes also take and release locks on the controller's commander,
 * so that actions tied to a message type are coordinated through it.
 */
using UnityEngine;
using System.Collections;
using System;
using Jalrinor.Cs;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Ai.BehaviorTree.Tickers;
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Ai.BehaviorTree.Evaluaters;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;

/// <summary>
/// 士兵行为树
/// </summary>
public class AISoldierBehaviorTree : AbsCombatantBehaviorTree {
	/// <summary>
	/// 重置
	/// </summary>
	public bool restart;

	public override void Awake () {
		// This input is built here only so the controller can be type-checked below.
		input = new ItemInput<CombatantStateType>();
		input.itemController = GetComponent<AbsItemController<CombatantStateType>>();
		
		// Selector order is priority order: earlier children are evaluated first. The pause node
		// added next therefore pre-empts every other behavior while the game delta time is zero.
		this.rootNode = new SelectorNode<ItemInput<CombatantStateType>>();
		this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new StopEvaluater(), new StopTicker()));

		// Boss soldiers get one PlayerStateEvaluater per player state. Each weight is
		// Mathf.Lerp(a, b, level / 30), and Lerp clamps its factor to 0..1, so levels of 30 and
		// above use b. At factor 0 the Goto node weights aim, crouch, goto and skill as 0.6, 0.2,
		// 0.2 and 0; at factor 1 they are 0.8, 0, 0 and 0.2.
		if (input.itemController is BossSoldierController) {
			BossSoldierController mB = (BossSoldierController)input.itemController;
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.Goto, 
				Mathf.Lerp(0.6f, 0.8f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0f, 0.2f, mB.characterInfo.level / 30))));
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.Crouch, 
				Mathf.Lerp(0.3f, 0.5f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.1f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.4f, 0.5f, mB.characterInfo.level / 30))));
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.Reload, 
				Mathf.Lerp(0.3f, 0.5f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.1f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.4f, 0.5f, mB.characterInfo.level / 30))));
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.Aim, 
				Mathf.Lerp(0.2f, 0.5f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.3f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.3f, 0.3f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0.2f, mB.characterInfo.level / 30))));
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.Attack, 
				Mathf.Lerp(0.2f, 0.5f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.3f, 0, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.3f, 0.1f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.2f, 0.4f, mB.characterInfo.level / 30))));
			this.rootNode.AddChild(new ActionNode<ItemInput<CombatantStateType>>(new PlayerStateEvaluater(CombatantStateType.UseSkill, 
				Mathf.Lerp(0.3f, 0.1f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.1f, 0.1f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.5f, 0.8f, mB.characterInfo.level / 30), 
				Mathf.Lerp(0.1f, 0, mB.characterInfo.level / 30))));
		}

		// Enum.GetValues returns the values sorted by value, so these state nodes follow the boss
		// nodes in that order.
		foreach (CombatantStateType theEnum in Enum.GetValues(typeof(CombatantStateType))) {
			switch (theEnum) {
			// None gets no node.
			case CombatantStateType.None:
				continue;
			// Crouch uses the one-argument ticker, so its next state stays at
			// default(CombatantStateType).
			case CombatantStateType.Crouch: 
				AbsNode<ItemInput<CombatantStateType>> n1 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(theEnum), new ItemStateTicker<CombatantStateType>(theEnum));
				this.rootNode.AddChild(n1);
				break;
			// Attack goes back to Crouch when its tick ends.
			case CombatantStateType.Attack: 
				ActionNode<ItemInput<CombatantStateType>> n2 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(theEnum), new ItemStateTicker<CombatantStateType>(CombatantStateType.Attack, CombatantStateType.Crouch));
				this.rootNode.AddChild(n2); 
				break;
			// Aim runs through MessageTicker, which holds the commander's Aim lock while aiming
			// and then hands over to Attack.
			case CombatantStateType.Aim:
				ActionNode<ItemInput<CombatantStateType>> n3 = new ActionNode<ItemInput<CombatantStateType>>(new AimEvaluater(), new MessageTicker(CombatantStateType.Aim, CombatantStateType.Attack, MessageType.Aim));
				this.rootNode.AddChild(n3); 
				break;
			// UseSkill gets three nodes, one each for skill slots 0, 1 and 2, all on the same
			// state. UseSkillEvaluater tells them apart through input.tags.
			case CombatantStateType.UseSkill:
				ActionNode<ItemInput<CombatantStateType>> n4 = new ActionNode<ItemInput<CombatantStateType>>(new UseSkillEvaluater(0), new UseSkillTicker(0));
				ActionNode<ItemInput<CombatantStateType>> n5 = new ActionNode<ItemInput<CombatantStateType>>(new UseSkillEvaluater(1), new UseSkillTicker(1));
				ActionNode<ItemInput<CombatantStateType>> n6 = new ActionNode<ItemInput<CombatantStateType>>(new UseSkillEvaluater(2), new UseSkillTicker(2));
				this.rootNode.AddChild(n4);
				this.rootNode.AddChild(n5);
				this.rootNode.AddChild(n6);
				break;
			// Every other state runs its own state and then falls back to Crouch.
			default: 
				AbsNode<ItemInput<CombatantStateType>> n0 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(theEnum), new ItemStateTicker<CombatantStateType>(theEnum, CombatantStateType.Crouch));
				this.rootNode.AddChild(n0);
				break;
			}
		}

		// Runs AbsItemBehaviorTree.Awake. That replaces input with a fresh ItemInput bound to the
		// same controller, then continues with the base tree initialization.
		base.Awake();
	}

	/// <summary>
	/// 重置时重启行为树
	/// </summary>
	void Update () {
		// The flag clears itself before the restart, so setting it once restarts the tree exactly
		// once.
		if (restart) {
			restart = false;
			StopBt();
			StartBt();
		}
	}

	/// <summary>
	/// 奖励权值
	/// </summary>
	public class PlayerStateEvaluater : AbsEvaluater<ItemInput<CombatantStateType>> {
		/// <summary>
		/// 奖励状态
		/// </summary>
		private CombatantStateType playerState;
		/// <summary>
		/// 瞄准奖励权值
		/// </summary>
		private float aimWeight;
		/// <summary>
		/// 潜伏奖励权值
		/// </summary>
		private float crouchWeight;
		/// <summary>
		/// 冲锋奖励权值
		/// </summary>
		private float gotoWeight;
		/// <summary>
		/// 技能奖励权值
		/// </summary>
		private float skillWeight;
		/// <summary>
		/// 总奖励权值
		/// </summary>
		private float totalWeight;
		/// <summary>
		/// 上次触发时间
		/// </summary>
		private float lastTime;

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="playerState">奖励状态</param>
		/// <param name="aimWeight">瞄准奖励权值</param>
		/// <param name="crouchWeight">潜伏奖励权值</param>
		/// <param name="gotoWeight">冲锋奖励权值</param>
		/// <param name="skillWeight">技能奖励权值</param>
		public PlayerStateEvaluater(CombatantStateType playerState, float aimWeight, float crouchWeight, float gotoWeight, float skillWeight) {
			this.playerState = playerState;
			this.aimWeight = aimWeight;
			this.crouchWeight = crouchWeight;
			this.gotoWeight = gotoWeight;
			this.skillWeight = skillWeight;
			// totalWeight bounds the random draw in Evaluate. The four weights form consecutive
			// bands over 0..totalWeight, in the order aim, crouch, goto, skill.
			this.totalWeight = aimWeight + crouchWeight + gotoWeight + skillWeight;
		}

		/// <summary>
		/// 直行函数
		/// </summary>
		/// <param name="input">输入</param>
		public override bool Evaluate(ItemInput<CombatantStateType> input) {
			// Fires at most once per 5 seconds of Time.time. It fires only when the GameContext
			// player state matches this node's state and the soldier is not patrolling, not in
			// Idle1 and not involved in dying. Because lastTime starts at 0, nothing fires during
			// the first 5 seconds.
			if (Singleton<GameContext>.Instance.playerState == playerState
			    && Time.time - lastTime > 5
			    && input.CurrentEnum != CombatantStateType.Patrol
			    && input.CurrentEnum != CombatantStateType.Idle1
			    && input.CurrentEnum != CombatantStateType.Die
			    && input.LastEnum != CombatantStateType.Die
			    && input.NextEnum != CombatantStateType.Die) {
				lastTime = Time.time;
                
				// Example with weights 0.6, 0.2, 0.2, 0: a draw of 0.5 picks Aim, 0.7 picks Crouch
				// (0.6 < 0.7 ≤ 0.8), and 0.9 picks Goto. A Goto pick also sets a random available
				// blindage as the message; a UseSkill pick sets a random skill of the controller.
				float wei = UnityEngine.Random.Range(0, totalWeight);
				if (wei <= aimWeight) {
					input.NextEnum = CombatantStateType.Aim;
				}
				else if (wei <= aimWeight + crouchWeight) {
					input.NextEnum = CombatantStateType.Crouch;
				}
				else if (wei <= aimWeight + crouchWeight + gotoWeight) {
					input.NextEnum = CombatantStateType.Goto;
					input.messages = new object[]{AbsSingletonBlindageGroup<BossBlindageGroup>.Instance.RandomAvailableBlindage()};
				}
				else if (wei <= aimWeight + crouchWeight + gotoWeight + skillWeight) {
					input.NextEnum = CombatantStateType.UseSkill;
					input.messages = new object[]{((AbsCombatantController)input.itemController).RandomSkill()};
				}
				// For the Goto player state, NextEnum is overwritten with Reload after the draw.
				// The messages set by the draw stay as they are.
				if (playerState == CombatantStateType.Goto) {
					input.NextEnum = CombatantStateType.Reload;
				}
			}
			// Always false, so the selector moves on. The effect of this node is the NextEnum it
			// writes, which the state nodes later in the root read.
			return false;
		}
	}

	/// <summary>
	/// 暂停
	/// </summary>
	public class StopEvaluater : AbsEvaluater<ItemInput<CombatantStateType>> {
		/// <summary>
		/// 直行函数
		/// </summary>
		/// <param name="input">输入</param>
		public override bool Evaluate(ItemInput<CombatantStateType> input) {
			// True exactly when the game's delta time is zero, which makes this first root child
			// win.
			return SingletonScript<GameManager>.Instance.DeltaTimeGame == 0 ? true : false;
		}
	}
	/// <summary>
	/// 暂停
	/// </summary>
	public class StopTicker : AbsTicker<ItemInput<CombatantStateType>> {
		/// <summary>
		/// 战术
		/// </summary>
		/// <returns>返回战术</returns>
		/// <param name="input">输入</param>
		public override IEnumerator Tick(ItemInput<CombatantStateType> input) {
			// Yields once without touching the input or the controller.
			yield return null;
		}

		/// <summary>
		/// 转换完结
		/// </summary>
		/// <returns>返回结果</returns>
		/// <param name="input">输入</param>
		public override IEnumerator Transition(ItemInput<CombatantStateType> input) {
			yield return null;
		}
	}
	/// <summary>
	/// 消息任务监听器
	/// </summary>
	public class MessageEvaluater : SoldierBehaviorTree.SoldierEvaluater {
		/// <summary>
		/// 消息类型
		/// </summary>
		public MessageType messageType;
		
		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="stateType">执行动作</param>
		public MessageEvaluater(CombatantStateType stateType, MessageType messageType) : base(stateType) {
			this.messageType = messageType;
		}

		/// <summary>
		/// 直行函数
		/// </summary>
		/// <param name="input">输入</param>
		public override bool Evaluate(ItemInput<CombatantStateType> input) {
			// Refuses when Die is the last, current or next state, or when another node has
			// already set NextEnum. It also refuses when the controller has a ticker for this
			// message type that IsVisitable rejects. A controller with no messageTickers, or with
			// no ticker for the type, passes this check.
			if (input.LastEnum == CombatantStateType.Die 
			    || input.CurrentEnum == CombatantStateType.Die 
			    || input.NextEnum == CombatantStateType.Die 
			    || input.NextEnum != CombatantStateType.None 
			    || (input.itemController.messageTickers != null && input.itemController.messageTickers.FindTicker(messageType) != null && !input.itemController.messageTickers.IsVisitable(messageType, input.itemController))) {
				return false;
			}
			// Keeps this node selected while its own state is running.
			if (input.NextEnum.Equals(theEnum) || input.RunningEnum.Equals(theEnum)) {
				return true;
			} else if (theEnum == input.NextEnum && IsHighPriority(theEnum, input.RunningEnum)) {
				return true;
			} else if (IsHighPriority(input.NextEnum, theEnum)) {
				return false;
			} else {
				// Otherwise the state may start only from Idle, Stand or Crouch, through _Evaluate
				// and CanChangeState.
				return _Evaluate(input);
			}
		}

		public virtual bool _Evaluate(ItemInput<CombatantStateType> input) {
			return CanChangeState(input.CurrentEnum);
		}

		/// <summary>
		/// Subclasses use this as the gate for starting from the current state. Every state other
		/// than Idle, Stand and Crouch, including Aim and Attack, gives false.
		/// </summary>
		public virtual bool CanChangeState(CombatantStateType state) {
			bool b = false;
			switch (state) {
			case CombatantStateType.Idle:
			case CombatantStateType.Stand:
			case CombatantStateType.Crouch:
				b = true;
				break;
			default:
				break;
			}
			return b;
		}
	}

	/// <summary>
	/// 瞄准事件监听器
	/// </summary>
	public class AimEvaluater : MessageEvaluater {
		/// <summary>
		/// 构造
		/// </summary>
		public AimEvaluater() : base(CombatantStateType.Aim, MessageType.Aim) {
		}

		public override bool _Evaluate(ItemInput<CombatantStateType> input) {
			bool b = false;
			AbsCombatantController controller = (AbsCombatantController)input.itemController;
			// Needs a commander, a visitable ticker for Aim and the commander's CanDo approval. It
			// excludes Patrol, Idle1 and TNT as either the current or the next state.
			if (input.CurrentEnum != CombatantStateType.Patrol 
			    && input.NextEnum != CombatantStateType.Patrol 
			    && input.CurrentEnum != CombatantStateType.Idle1
			    && input.NextEnum != CombatantStateType.Idle1
			    && input.CurrentEnum != CombatantStateType.TNT
			    && input.NextEnum != CombatantStateType.TNT 
			    && input.itemController.commander != null 
			    && input.itemController.messageTickers != null 
			    && input.itemController.messageTickers.FindTicker(messageType) != null 
			    && input.itemController.messageTickers.IsVisitable(messageType, input.itemController)
			    && input.itemController.commander.CanDo(messageType, input.itemController)) {
				// Target is replaced on every evaluation that gets this far, even when the node
				// then returns false.
				input.itemController.Target = SingletonScript<GameCommander>.Instance.RandomEnemy(input.itemController.camp);
				// The chance to aim equals rage if the target answers true to IsShow, and a tenth
				// of rage otherwise: with rage 0.5, that is 50% versus 5%. Both cases also require
				// a current state of Idle, Stand or Crouch.
				if (input.itemController.Target != null && input.itemController.Target.Handle<bool>(input.itemController, MessageType.IsShow)) {
					b = CanChangeState(input.CurrentEnum) ? UnityEngine.Random.value < controller.characterInfo.rage : false;
				}
				else {
					b = CanChangeState(input.CurrentEnum) ? UnityEngine.Random.value < controller.characterInfo.rage * 0.1f : false;
				}
			}
			return b;
		}
	}

	/// <summary>
	/// 使用技能事件监听器
	/// </summary>
	public class UseSkillEvaluater : MessageEvaluater {
		/// <summary>
		/// 技能序号
		/// </summary>
		public int skillIndex;
		
		/// <summary>
		/// 构造
		/// </summary>
		public UseSkillEvaluater(int skillIndex) : base(CombatantStateType.UseSkill, MessageType.UseSkill) {
			this.skillIndex = skillIndex;
		}

		/// <summary>
		/// 直行函数
		/// </summary>
		/// <param name="input">输入</param>
		public override bool Evaluate(ItemInput<CombatantStateType> input) {
			AbsCombatantController controller = (AbsCombatantController)input.itemController;
			// Until the controller has started, messageType stays UseSkill. After that it is
			// replaced by this slot's concrete type, and the swap is not repeated once the type
			// differs from UseSkill.
			if (messageType == MessageType.UseSkill && input.itemController.started) {
				messageType = controller.GetSkillType(skillIndex);
			}
			// Refuses when the next state is Die, when a different state is already queued, or
			// when Patrol, Idle1 or TNT is the current or next state. Unlike the base class, a
			// queued UseSkill passes.
			if (input.NextEnum == CombatantStateType.Die ||
			    (input.NextEnum != CombatantStateType.None 
			 && !input.NextEnum.Equals(theEnum)) ||
			    input.CurrentEnum == CombatantStateType.Patrol 
			    || input.NextEnum == CombatantStateType.Patrol 
			    || input.CurrentEnum == CombatantStateType.Idle1
			    || input.NextEnum == CombatantStateType.Idle1
			    || input.CurrentEnum == CombatantStateType.TNT
			    || input.NextEnum == CombatantStateType.TNT
			    ) {
				return false;
			}
			if (input.NextEnum.Equals(theEnum) || input.RunningEnum.Equals(theEnum)) {
				// The three UseSkill nodes share one state. A running or queued UseSkill therefore
				// belongs to this node only when input.tags holds exactly this node's message
				// type, as UseSkillTicker.TickBefore writes it.
				if (input.tags != null && input.tags.Length == 1 && input.tags[0] is MessageType && (MessageType)input.tags[0] == messageType) {
					return true;
				}
			}
			if (theEnum == input.NextEnum && IsHighPriority(theEnum, input.RunningEnum)) {
				if (input.tags != null && input.tags.Length == 1 && input.tags[0] is MessageType && (MessageType)input.tags[0] == messageType) {
					return true;
				}
			}
			if (IsHighPriority(input.NextEnum, theEnum)) {
				return false;
			}
			// Skill availability is checked first, so _Evaluate runs, and may trigger the
			// commander's ticker, only for an available skill.
			return controller.IsSkillAvailable(skillIndex) && _Evaluate(input);
		}

		public override bool _Evaluate(ItemInput<CombatantStateType> input) {
			bool b = false;
			AbsCombatantController controller = (AbsCombatantController)input.itemController;
			if (input.itemController.commander != null && input.itemController.commander.messagelockers != null
			    && input.itemController.messageTickers != null && input.itemController.messageTickers.FindTicker(messageType) != null) {
				// A controller that already holds the commander lock for this type is accepted
				// without a roll. Otherwise the commander's ticker must be visitable and CanDo
				// must pass; the roll then succeeds with probability rage, and only from Idle,
				// Stand or Crouch.
				if (input.itemController.commander.messagelockers.IsLocker(messageType, input.itemController)) {
					b = true;
				} else if (input.itemController.commander.messageTickers.IsVisitable(messageType, input.itemController)
				           && input.itemController.commander.CanDo(messageType, input.itemController)) {
					b = CanChangeState(input.CurrentEnum) ? UnityEngine.Random.value <= controller.characterInfo.rage : false;
				}
				if (b) {
					// On success, triggers the commander's ticker for this type right away, during
					// evaluation.
					input.itemController.commander.messageTickers.Trigger(messageType, input.itemController);
				}
			}
			return b;
		}
	}

	/// <summary>
	/// 消息任务触发器
	/// </summary>
	public class MessageTicker : ItemStateTicker<CombatantStateType> {
		/// <summary>
		/// 消息类型
		/// </summary>
		public MessageType messageType;
		
		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="theEnum">执行动作</param>
		/// <param name="nextEnum">下个动作</param>
		public MessageTicker(CombatantStateType theEnum, CombatantStateType nextEnum, MessageType messageType) : base(theEnum, nextEnum) {
			this.messageType = messageType;
		}

		/// <summary>
		/// Holds the commander lock for the message type while the state ticks.
		/// </summary>
		public override void TickBefore(ItemInput<CombatantStateType> input) {
			input.itemController.commander.Lock(messageType, input.itemController);
		}

		/// <summary>
		/// After the tick, this releases the lock, reports the action to the commander with Do, and
		/// triggers the controller's own ticker for the type.
		/// </summary>
		public override void TickAfter(ItemInput<CombatantStateType> input) {
			input.itemController.commander.Unlock(messageType, input.itemController);
			input.itemController.commander.Do(messageType);
			input.itemController.messageTickers.Trigger(messageType, input.itemController);
		}

		/// <summary>
		/// Performs the same release, Do and trigger as TickAfter before running the controller's
		/// transition, so these steps also happen when Transition runs.
		/// </summary>
		public override IEnumerator Transition(ItemInput<CombatantStateType> input) {
			input.itemController.commander.Unlock(messageType, input.itemController);
			input.itemController.commander.Do(messageType);
			input.itemController.messageTickers.Trigger(messageType, input.itemController);
			IEnumerator en1 = base.Transition(input);
			while (en1.MoveNext()) {
				yield return en1.Current;
			}
		}
	}

	/// <summary>
	/// 使用技能触发器
	/// </summary>
	public class UseSkillTicker : MessageTicker {
		/// <summary>
		/// 技能序号
		/// </summary>
		public int skillIndex;
		/// <summary>
		/// 技能
		/// </summary>
		public AbsSkill skill;
		
		/// <summary>
		/// 构造
		/// </summary>
		public UseSkillTicker(int skillIndex) : base(CombatantStateType.UseSkill, CombatantStateType.Crouch, MessageType.UseSkill) {
			this.skillIndex = skillIndex;
		}

		public override void TickBefore(ItemInput<CombatantStateType> input) {
			// Resolves the slot's concrete message type and skill on the first tick; later ticks
			// keep them.
			if (messageType == MessageType.UseSkill) {
				AbsCombatantController controller = (AbsCombatantController)input.itemController;
				messageType = controller.GetSkillType(skillIndex);
				skill = controller.GetSkill(skillIndex);
			}
			input.itemController.commander.Lock(messageType, input.itemController);
			// messages carries the resolved skill. tags carries the type that UseSkillEvaluater
			// matches to recognise its own running skill.
			input.messages = new object[]{skill};
			input.tags = new object[]{messageType};
			// Grenade and Rpg exclude each other: using one also takes the commander lock of the
			// other for this controller.
			if (messageType == MessageType.UseGrenade) {
				input.itemController.commander.Lock(MessageType.UseRpg, input.itemController);
			} else if (messageType == MessageType.UseRpg) {
				input.itemController.commander.Lock(MessageType.UseGrenade, input.itemController);
			}
		}

		public override void TickAfter(ItemInput<CombatantStateType> input) {
			// base.TickAfter releases this type. The paired Grenade or Rpg lock is then released,
			// reported and triggered the same way.
			base.TickAfter(input);
			if (messageType == MessageType.UseGrenade) {
				input.itemController.commander.Unlock(MessageType.UseRpg, input.itemController);
				input.itemController.commander.Do(MessageType.UseRpg);
				input.itemController.messageTickers.Trigger(MessageType.UseRpg, input.itemController);
			} else if (messageType == MessageType.UseRpg) {
				input.itemController.commander.Unlock(MessageType.UseGrenade, input.itemController);
				input.itemController.commander.Do(MessageType.UseGrenade);
				input.itemController.messageTickers.Trigger(MessageType.UseGrenade, input.itemController);
			}
		}

		public override IEnumerator Transition(ItemInput<CombatantStateType> input) {
			// Releases the paired lock before base.Transition, which releases this type and runs
			// the controller's transition.
			if (messageType == MessageType.UseGrenade) {
				input.itemController.commander.Unlock(MessageType.UseRpg, input.itemController);
				input.itemController.commander.Do(MessageType.UseRpg);
				input.itemController.messageTickers.Trigger(MessageType.UseRpg, input.itemController);
			} else if (messageType == MessageType.UseRpg) {
				input.itemController.commander.Unlock(MessageType.UseGrenade, input.itemController);
				input.itemController.commander.Do(MessageType.UseGrenade);
				input.itemController.messageTickers.Trigger(MessageType.UseGrenade, input.itemController);
			}
			IEnumerator en1 = base.Transition(input);
			while (en1.MoveNext()) {
				yield return en1.Current;
			}
		}
	}
}
