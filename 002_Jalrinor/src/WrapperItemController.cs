/*
 * Forwards tick and transition coroutines, message handling, and value reads and writes to an
 * inner AbsItemController held in item. With item null, the coroutines yield once, writes are
 * dropped and reads return default values. Target and GetWithParams are not overridden, so they
 * act on the wrapper's own field and ValueDict.
 */
using UnityEngine;
using System;
using System.Collections;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Shooter.Skills;
using Jalrinor.Shooter.Messages;

/// <summary>
/// The constraints limit TEnum to value types such as enums, matching the state enums the behavior
/// tree uses.
/// </summary>
public class WrapperItemController<TEnum> : AbsItemController<TEnum> 
			where TEnum : struct, IComparable, IFormattable, IConvertible {

	public AbsItemController<TEnum> item;
	
	public override IEnumerator OnTick (TEnum stateType, ItemInput<TEnum> input)
	{
		if (item != null) {
			IEnumerator coroutine = item.OnTick(stateType, input);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		} else {
			yield return null;
		}
	}
	
	public override IEnumerator OnTransition (TEnum stateType, ItemInput<TEnum> input)
	{
		if (item != null) {
			IEnumerator coroutine = item.OnTransition(stateType, input);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		} else {
			yield return null;
		}
	}
	
	public override void Handle<T> (IMessageHandler source, Jalrinor.Cs.SwitchMessage<MessageType, T> switchMessage, params object[] messages)
	{
		if (item != null) {
			item.Handle(source, switchMessage, messages);
		}
	}
	
	public override void Set<T> (string key, T value, T oldValue = default(T), AbsOperator valueOperator = null)
	{
		if (item != null) {
			item.Set(key, value, oldValue, valueOperator);
		}
	}
	
	public override T Get<T> (string key)
	{
		if (item != null) {
			return item.Get<T>(key);
		}
		return default(T);
	}
}
