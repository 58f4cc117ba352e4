/*
 * Defines the evaluators used by combatant behavior trees. SoldierEvaluater decides whether a
 * state's node may run by comparing the requested NextEnum and the RunningEnum against a fixed
 * priority table, with Die overriding everything. The other evaluators decide on their own: crouch
 * while an Aimed message ticker runs, or move on a 50% chance after storing a randomly chosen
 * blindage in input.messages.
 */
using Jalrinor;
using System;
using UnityEngine;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
using Jalrinor.Ai.BehaviorTree.Tickers;
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Ai.BehaviorTree.Evaluaters;
public class SoldierBehaviorTree : AbsCombatantBehaviorTree
{
	public override void Awake()
	{
		base.Awake();
	}

	public class SoldierEvaluater : NextItemStateEvaluater<CombatantStateType>
	{
		/// <summary>
		/// Higher numbers preempt lower ones; states missing from this table count as 0, the same
		/// as None.
		/// </summary>
		private static readonly Dictionary<CombatantStateType, int> sPriorityDict;

		public SoldierEvaluater(CombatantStateType theEnum) : base(theEnum)
		{
		}

		static SoldierEvaluater()
		{
			Dictionary<CombatantStateType, int> dictionary = new Dictionary<CombatantStateType, int>();
			dictionary.Add(CombatantStateType.None, 0);
			dictionary.Add(CombatantStateType.Init, 1);
			dictionary.Add(CombatantStateType.Idle, 11);
			dictionary.Add(CombatantStateType.Stand, 13);
			dictionary.Add(CombatantStateType.Crouch, 12);
			dictionary.Add(CombatantStateType.Change, 92);
			dictionary.Add(CombatantStateType.Reload, 91);
			dictionary.Add(CombatantStateType.Aim, 81);
			dictionary.Add(CombatantStateType.Attack, 82);
			dictionary.Add(CombatantStateType.Goto, 101);
			dictionary.Add(CombatantStateType.Patrol, 10);
			dictionary.Add(CombatantStateType.Idle1, 10);
			dictionary.Add(CombatantStateType.TNT, 102);
			dictionary.Add(CombatantStateType.UseSkill, 100);
			dictionary.Add(CombatantStateType.Die, 999);
			dictionary.Add(CombatantStateType.Disappear, 998);
			dictionary.Add(CombatantStateType.DisappearFailed, 998);
			SoldierBehaviorTree.SoldierEvaluater.sPriorityDict = dictionary;
		}

		public override bool Evaluate(ItemInput<CombatantStateType> input)
		{
			bool result;
			if (this.theEnum == CombatantStateType.Die && input.NextEnum == CombatantStateType.Die)
			{
				// A pending Die request enables only the Die node and disables every other node.
				result = true;
			}
			else if (input.NextEnum == CombatantStateType.Die)
			{
				result = false;
			}
			else if (this.theEnum == CombatantStateType.Reload && input.RunningEnum == CombatantStateType.Attack && input.NextEnum == CombatantStateType.Reload)
			{
				// A reload request interrupts a running Attack.
				result = true;
			}
			else if (this.theEnum == CombatantStateType.Goto && input.NextEnum == CombatantStateType.Goto && input.RunningEnum == CombatantStateType.Reload)
			{
				// While reloading, a Goto request enables the Goto node here and disables the
				// Reload node just below.
				result = true;
			}
			else if (this.theEnum == CombatantStateType.Reload && input.NextEnum == CombatantStateType.Goto && input.RunningEnum == CombatantStateType.Reload)
			{
				result = false;
			}
			else if (this.theEnum == input.NextEnum && SoldierBehaviorTree.SoldierEvaluater.IsHighPriority(this.theEnum, input.RunningEnum))
			{
				// A requested state that outranks the running one takes over, e.g. Goto (101) over
				// a running Crouch (12).
				result = true;
			}
			else if (SoldierBehaviorTree.SoldierEvaluater.IsHighPriority(input.NextEnum, this.theEnum))
			{
				// A node is blocked when the request outranks it, e.g. the Crouch node (12) while
				// Aim (81) is requested.
				result = false;
			}
			else
			{
				// Otherwise the running state keeps running, or, with nothing running, the
				// requested state starts.
				result = ((input.RunningEnum.Equals(CombatantStateType.None) && input.NextEnum.Equals(this.theEnum)) || input.RunningEnum.Equals(this.theEnum));
			}
			return result;
		}

		public static bool IsHighPriority(CombatantStateType left, CombatantStateType right)
		{
			int leftPriority = -1;
			int rightPriority = -1;
			SoldierBehaviorTree.SoldierEvaluater.sPriorityDict.TryGetValue(left, out leftPriority);
			SoldierBehaviorTree.SoldierEvaluater.sPriorityDict.TryGetValue(right, out rightPriority);
			// Strictly greater, so equal priorities such as Patrol and Idle1 (10) never preempt
			// each other; TryGetValue writes 0 on a miss, replacing the -1 defaults.
			return leftPriority > rightPriority;
		}
	}

	public class CrouchEvaluater : AbsEvaluater<ItemInput<CombatantStateType>>
	{
		public override bool Evaluate(ItemInput<CombatantStateType> input)
		{
			AbsCombatantController controller = (AbsCombatantController)input.itemController;
			// True while the controller has an Aimed message ticker running; false when it has no
			// tickers.
			return controller.messageTickers != null && controller.messageTickers.IsRunning(MessageType.Aimed);
		}
	}

	public class TeammateMoveEvaluater : AbsEvaluater<ItemInput<CombatantStateType>>
	{
		public override bool Evaluate(ItemInput<CombatantStateType> input)
		{
			bool move = UnityEngine.Random.value > 0.5f;
			if (move)
			{
				input.messages = new object[]
				{
					AbsSingletonBlindageGroup<TeammateBlindageGroup>.Instance.RandomAvailableBlindage()
				};
			}
			return move;
		}
	}

	public class MoveEvaluater : AbsEvaluater<ItemInput<CombatantStateType>>
	{
		public override bool Evaluate(ItemInput<CombatantStateType> input)
		{
			// After a Goto this always returns false, so two moves never come in a row.
			bool move = UnityEngine.Random.value > 0.5f && input.LastEnum != CombatantStateType.Goto;
			if (move)
			{
				input.messages = new object[]
				{
					SingletonScript<BlindageManager>.Instance.RandomAvailbleBlindage(input.itemController.gameObject)
				};
			}
			return move;
		}
	}
}
