/*
 * Holds one string-keyed table per value type, created on first use and found by typeof(T),
 * separately for plain values, getter functions and setter actions. Set and Get try a setter or
 * getter registered for that type and key first, then fall back to the plain table. So a key
 * registered with only a getter still stores writes in the plain table, which Get then never
 * returns. The same key under two types names two unrelated entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// Typed key/value store with optional registered getters and setters.
public class ValueDict {

	public const string SCALE_ATK = "SCALE_ATK";
	public const string SCALE_HP = "SCALE_HP";
	public const string ATK = "ATK";
	public const string HP = "HP";
	public const string CURRENT_HP = "CURRENT_HP";
	public const string POWER = "POWER";
	public const string TARGET_POWER = "TARGET_POWER";
	public const string IS_CRI = "IS_CRI";

	private Hashtable dicts = new Hashtable();
	private Hashtable getDicts = new Hashtable();
	private Hashtable setDicts = new Hashtable();

	public void Set<T>(string key, T value) {
		Dictionary<string, Action<T>> setters = GetSetDict<T>();
		if (setters.ContainsKey(key)) {
			setters[key](value);
		} else {
			Dictionary<string, T> values = GetDict<T>();
			values[key] = value;
		}
	}

	/// <summary>
	/// Any exception, such as a key that was never set, is swallowed and gives default(T);
	/// Get&lt;int&gt; of an unset key returns 0.
	/// </summary>
	public T Get<T>(string key) {
		try {
			Dictionary<string, Func<T>> getters = GetGetDict<T>();
			if (getters.ContainsKey(key)) {
				return getters[key]();
			}
			Dictionary<string, T> values = GetDict<T>();
			return values[key];
		} catch (Exception) {
		}
		return default(T);
	}

	/// <summary>
	/// Replaces any earlier getter and setter held for this key and type.
	/// </summary>
	public void Register<T>(string key, Func<T> getMethod, Action<T> setMethod) {
		Dictionary<string, Func<T>> getters = GetGetDict<T>();
		Dictionary<string, Action<T>> setters = GetSetDict<T>();
		getters[key] = getMethod;
		setters[key] = setMethod;
	}

	public void Register<T>(string key, Func<T> getMethod) {
		Dictionary<string, Func<T>> getters = GetGetDict<T>();
		getters[key] = getMethod;
	}

	public Dictionary<string, T> GetDict<T>() {
		Type type = typeof(T);
		if (dicts.ContainsKey(type)) {
			return dicts[type] as Dictionary<string, T>;
		}
		Dictionary<string, T> dict = new Dictionary<string, T>();
		dicts[type] = dict;
		return dict;
	}

	public Dictionary<string, Func<T>> GetGetDict<T>() {
		Type type = typeof(T);
		if (getDicts.ContainsKey(type)) {
			return getDicts[type] as Dictionary<string, Func<T>>;
		}
		Dictionary<string, Func<T>> dict = new Dictionary<string, Func<T>>();
		getDicts[type] = dict;
		return dict;
	}

	public Dictionary<string, Action<T>> GetSetDict<T>() {
		Type type = typeof(T);
		if (setDicts.ContainsKey(type)) {
			return setDicts[type] as Dictionary<string, Action<T>>;
		}
		Dictionary<string, Action<T>> dict = new Dictionary<string, Action<T>>();
		setDicts[type] = dict;
		return dict;
	}
}
