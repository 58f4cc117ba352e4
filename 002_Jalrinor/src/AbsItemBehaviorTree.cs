/*
 * Gives every item behavior tree a fresh ItemInput bound to its GameObject's item controller
 * before base initialization.
 */
using UnityEngine;
using Jalrinor.Ai.BehaviorTree;

/// <summary>
/// 抽象物品行为树
/// </summary>
public abstract class AbsItemBehaviorTree<TEnum> : AbsBehaviorTree<ItemInput<TEnum>> {
	public override void Awake () {
		input = new ItemInput<TEnum>();
		input.itemController = GetComponent<AbsItemController<TEnum>>();
		base.Awake();
	}
}
