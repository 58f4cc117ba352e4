/*
 * Builds the behavior tree for a player-input combatant: a selector root with one action node per
 * CombatantStateType value except None. Each node's SoldierEvaluater decides from the ItemInput
 * whether its state may run, and its ticker runs the state and picks the state to follow. The
 * nested tickers make that choice from live input: whether the controller is attacking, which
 * state came before, or whether a pooled UI control is pressed while a machine gun is equipped.
 */
using Jalrinor;
using System;
using UnityEngine;
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Ai.BehaviorTree.Tickers;
using Jalrinor.Excel;
public class InputBehaviorTree : AbsCombatantBehaviorTree
{
	public override void Awake()
	{
		this.rootNode = new SelectorNode<ItemInput<CombatantStateType>>();
		// Children are added in Enum.GetValues order, sorted by underlying value.
		foreach (CombatantStateType combatantStateType in Enum.GetValues(typeof(CombatantStateType)))
		{
			switch (combatantStateType)
			{
			case CombatantStateType.None:
				break;
			case CombatantStateType.Crouch:
			case CombatantStateType.Stand:
			case CombatantStateType.Idle1:
			case CombatantStateType.Idle2:
			case CombatantStateType.Lie:
			case CombatantStateType.Goto:
			case CombatantStateType.Patrol:
			case CombatantStateType.GotoTransform:
			case CombatantStateType.UseSkill:
			case CombatantStateType.Lingzhu:
			case CombatantStateType.Die:
			case CombatantStateType.Disappear:
			case CombatantStateType.DisappearFailed:
			{
				AbsNode<ItemInput<CombatantStateType>> child = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new ItemStateTicker<CombatantStateType>(combatantStateType));
				this.rootNode.AddChild(child);
				break;
			}
			case CombatantStateType.Attack:
			{
				// Attack hands over to Aim when it ends.
				AbsNode<ItemInput<CombatantStateType>> child2 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new ItemStateTicker<CombatantStateType>(combatantStateType, CombatantStateType.Aim));
				this.rootNode.AddChild(child2);
				break;
			}
			case CombatantStateType.Reload:
			{
				AbsNode<ItemInput<CombatantStateType>> child3 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new InputBehaviorTree.ReloadTicker());
				this.rootNode.AddChild(child3);
				break;
			}
			case CombatantStateType.Change:
			{
				AbsNode<ItemInput<CombatantStateType>> child4 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new InputBehaviorTree.ChangeTicker());
				this.rootNode.AddChild(child4);
				break;
			}
			case CombatantStateType.Aim:
			{
				AbsNode<ItemInput<CombatantStateType>> child5 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new InputBehaviorTree.AimTicker());
				this.rootNode.AddChild(child5);
				break;
			}
			// Any value not listed, e.g. Init, Idle or TNT, runs its own state and then falls back
			// to Crouch.
			default:
			{
				AbsNode<ItemInput<CombatantStateType>> child6 = new ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater(combatantStateType), new ItemStateTicker<CombatantStateType>(combatantStateType, CombatantStateType.Crouch));
				this.rootNode.AddChild(child6);
				break;
			}
			}
		}
		// base.Awake runs only after every child is attached to rootNode.
		base.Awake();
	}

	public class ReloadTicker : ItemStateTicker<CombatantStateType>
	{
		public ReloadTicker() : base(CombatantStateType.Reload)
		{
		}

		public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input)
		{
			CombatantStateType result = this.nextEnum;
			// Keeps aiming after a reload if the controller is still attacking; otherwise drops to
			// Crouch.
			if (((IInputController)input.itemController).Attacking)
			{
				result = CombatantStateType.Aim;
			}
			else
			{
				result = CombatantStateType.Crouch;
			}
			return result;
		}
	}

	public class ChangeTicker : ItemStateTicker<CombatantStateType>
	{
		public ChangeTicker() : base(CombatantStateType.Change)
		{
		}

		public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input)
		{
			CombatantStateType result = this.nextEnum;
			// Returns to Aim if the state before the change was Aim or Attack; any other prior
			// state leads to Crouch.
			if (input.LastEnum == CombatantStateType.Aim || input.LastEnum == CombatantStateType.Attack)
			{
				result = CombatantStateType.Aim;
			}
			else
			{
				result = CombatantStateType.Crouch;
			}
			return result;
		}
	}

	public class AimTicker : ItemStateTicker<CombatantStateType>
	{
		public AimTicker() : base(CombatantStateType.Aim)
		{
		}

		public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input)
		{
			CombatantStateType result = this.nextEnum;
			// Aim rolls straight into Attack only for a machine gun on an InputSoldierController
			// while the pooled UIStateInfo found by that name reports isPressed; otherwise Aim
			// repeats.
			if (((AbsCombatantController)input.itemController).CurrentWeapon().GetWeaponInfo().type == WeaponInfo.TYPE_MACHINEGUN && input.itemController is InputSoldierController && GameObjectPool.Instance.FindComponent<UIStateInfo>("war_01_fire_01").isPressed)
			{
				result = CombatantStateType.Attack;
			}
			else
			{
				result = CombatantStateType.Aim;
			}
			return result;
		}
	}
}
