using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Shooter.Skills;
using Jalrinor.Shooter.Messages;
using Object = System.Object;

public abstract class AbsItemController<TEnum> : AbsItem {

	/// <summary>
	/// Flag whether this item has been started
	/// </summary>
	public bool started = false;

	/// <summary>
	/// A collection for messageTimestamp for each message type.
	/// </summary>
	public Jalrinor.Times.KeyTickers<MessageType> messageTickers;

	/// <summary>
	/// The behavior tree controller.
	/// </summary>
	public AbsItemBehaviorTree<TEnum> behaviorTree;
	
	/// <summary>
	/// Delegates invoke before every switch on start and end
	/// </summary>
	public delegate void OnItemEvent<TEnum>(AbsItemController<TEnum> item, TEnum itemStateType);
	public OnItemEvent<TEnum> onItemEvent;

	public virtual TEnum LastEnum {
		get {
			// These properties need a behavior tree with input on the object, since nothing here
			// checks for null.
			return behaviorTree.input.LastEnum;
		}
	}

	public virtual TEnum TempLastEnum {
		get {
			return behaviorTree.input.TempLastEnum;
		}
	}

	public virtual TEnum CurrentEnum {
		get {
			return behaviorTree.input.CurrentEnum;
		}
	}

	public virtual TEnum RunningEnum {
		get {
			return behaviorTree.input.RunningEnum;
		}
	}

	public virtual TEnum NextEnum {
		get {
			return behaviorTree.input.NextEnum;
		}
		set {
			behaviorTree.input.NextEnum = value;
		}
	}

	public override void Awake() {
		base.Awake();
		behaviorTree = GetComponent<AbsItemBehaviorTree<TEnum>>();

		messageTickers = new Jalrinor.Times.KeyTickers<MessageType>();
		// Only Aimed gets a ticker here, with an interval of 1.0. Subclasses add their own.
		messageTickers.AddTicker(MessageType.Aimed, 1.0f);
	}	

	/// <summary>
	/// Start this instance to allow to be handled.
	/// </summary>
	public virtual void Start() {
		started = true;
	}

	/// <summary>
	/// Changes the state to another without invoking Finish method on previous statement.
	/// </summary>
	/// <param name="itemStateType">Item state type.</param>
	public virtual void ChangeState(TEnum itemStateType, params object[] messages) {
		// This only queues the next state and messages for the tree to pick up. It does nothing
		// when there is no tree or input.
		if (behaviorTree != null && behaviorTree.input != null) {
			behaviorTree.input.NextEnum = itemStateType;
			behaviorTree.input.messages = messages;
		}
	}
	
	/// <summary>
	/// Restarts to directly change the state to another, with invoking Finish method on previous statement.
	/// </summary>
	/// <param name="itemStateType">Item state type.</param>
	public virtual void RestartWithState(TEnum itemStateType, params object[] messages) {
		if (behaviorTree != null && behaviorTree.input != null) {
			// The tree is stopped before its fields are cleared, then restarted so it starts from
			// NextEnum.
			behaviorTree.StopBt();
			behaviorTree.input.NextEnum = itemStateType;
			behaviorTree.input.messages = messages;
			behaviorTree.currentNode = null;
			behaviorTree.currentTickCoroutine = null;
			// Unlike InterruptState, this also clears the transition coroutine.
			behaviorTree.currentTransitionCoroutine = null;
			behaviorTree.StartBt();
		}
	}
	
	/// <summary>
	/// Interrupts to directly change the state to another, with NOT invoking Transition method on previous statement.
	/// </summary>
	/// <param name="itemStateType">Item state type.</param>
	public virtual void InterruptState(TEnum itemStateType, params object[] messages) {
		if (behaviorTree != null && behaviorTree.input != null) {
			behaviorTree.StopBt();
			behaviorTree.input.NextEnum = itemStateType;
			behaviorTree.input.messages = messages;
			// currentTransitionCoroutine is kept here, which is the only difference from
			// RestartWithState.
			behaviorTree.currentNode = null;
			behaviorTree.currentTickCoroutine = null;
			behaviorTree.StartBt();
		}
	}
	
	public virtual IEnumerator OnTick (TEnum stateType, ItemInput<TEnum> input) {
		yield return null;
	}

	public virtual IEnumerator OnTransition (TEnum stateType, ItemInput<TEnum> input) {
		yield return null;
	}
}
