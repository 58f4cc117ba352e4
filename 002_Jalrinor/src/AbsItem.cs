/*
 * Base for game items that take messages and hold per-key values. Each MessageType call builds a
 * SwitchMessage from the type and arguments. It hands that message to the SwitchMessage overload
 * for a subclass to fill in, then returns the message's result. Values live in a ValueDict. Set
 * passes each new value by ref through OnValueDictChange before storing it, so a subclass can
 * adjust what gets stored.
 */
using UnityEngine;
using System;
using Jalrinor.Shooter.Messages;
using System.Collections.Generic;

public abstract class AbsItem : MonoBehaviour, IMessageHandler {
			
	// Which camp this item belong.
	public Camp camp;

	public CampCommander commander;

	public Transform selfTransform;

	public List<Transform> bodies;

	protected ValueDict valueDict = new ValueDict();

	public virtual AbsItem Target {get;set;}

	public virtual void Awake() {
		selfTransform = transform;
		bodies = new List<Transform> ();
		bodies.Add (selfTransform);
	}

	public virtual T Handle<T>(IMessageHandler source, MessageType messageType, params object[] messages) {
		var switchMessage = messageType.OnMessage<T> (messages);
		Handle (source, switchMessage, messages);
		return switchMessage.result;
	}

	public virtual void Handle(IMessageHandler source, MessageType messageType, params object[] messages) {
		Handle<int>(source, messageType, messages);
	}

	public virtual void Handle <T> (IMessageHandler source, Jalrinor.Cs.SwitchMessage<MessageType, T> switchMessage, params object[] messages) {
	}

	public Transform RandomBody() {
		if (bodies != null && bodies.Count > 0) {
			// Truncating a float drawn from 0 to Count-0.01 gives an index from 0 to Count-1; with
			// Count 3, a draw of 2.99 becomes 2.
			return bodies[(int)UnityEngine.Random.Range(0, bodies.Count - 0.01f)];
		}
		return null;
	}

	public virtual T Get<T> (string key) {
		return valueDict.Get<T>(key);
	}

	public virtual T GetWithParams<T> (string key, params object[] objects) {
		return valueDict.Get<T>(key);
	}

	public virtual void Set<T> (string key, T value, T oldValue = default(T), AbsOperator valueOperator = null) {
		// The hook runs before the store, so any change it makes to value is what gets saved.
		OnValueDictChange(key, ref value, oldValue, valueOperator);
		valueDict.Set<T>(key, value);
	}

	public virtual void OnValueDictChange<T>(string key, ref T value, T oldValue = default(T), AbsOperator valueOperator = null) {
	}
}
