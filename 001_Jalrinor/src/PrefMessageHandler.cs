/*
 * Message handler that backs intercepted property getters and setters with PlayerPrefs. After a
 * getter, Get reads the saved value for string, int, long, float, bool or DateTime properties and
 * replaces the return message. After a setter, Set writes the argument. The key and default come
 * from AopPrefAttribute when one is present; otherwise the key is built from the type and method
 * names. long and DateTime are saved as strings, and bool as 1 or 0.
 */
using System;
using Jalrinor.Aop;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using Jalrinor.Achievements;
using Jalrinor.Cs;

public class PrefMessageHandler : IMessageHandler
{
	/// <summary>
	/// Only Set takes this lock; Get reads without it.
	/// </summary>
	private object lockObj = new object();

	public PrefMessageHandler ()
	{
	}

	#region IMessageHandler implementation

	public void Get (IMessage message, ref IMessage returnMessage)
	{
		IMethodCallMessage methodMessage = message as IMethodCallMessage;
		PropertyInfo propertyInfo = AopAttributeHelper.GetPropertyInfo(methodMessage);
		object value = null;
		if (propertyInfo != null) {
			object defaultValue = GetDefaultValue(methodMessage, propertyInfo);
			if (propertyInfo.PropertyType == typeof(string)) {
				// With a default, a missing key returns that default.
				if (defaultValue != null) {
					value = UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo), defaultValue.ToString());
				}
				else {
					// Without a default, a missing key reads as PlayerPrefs' own empty value.
					value = UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo));
				}
			}
			else if (propertyInfo.PropertyType == typeof(int)) {
				if (defaultValue != null) {
					// The default must be a boxed int here; any other boxed type makes this cast
					// throw.
					value = UnityEngine.PlayerPrefs.GetInt(GetKey(methodMessage, propertyInfo), (int) defaultValue);
				}
				else {
					value = UnityEngine.PlayerPrefs.GetInt(GetKey(methodMessage, propertyInfo));
				}
			}
			else if (propertyInfo.PropertyType == typeof(long)) {
				if (defaultValue != null) {
					value = long.Parse(UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo), defaultValue.ToString()));
				}
				else {
					// A missing key yields an empty string, which long.Parse rejects.
					// SyncPostprocess logs the exception, and the getter's own return stands.
					value = long.Parse(UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo)));
				}
			}
			else if (propertyInfo.PropertyType == typeof(float)) {
				if (defaultValue != null) {
					value = UnityEngine.PlayerPrefs.GetFloat(GetKey(methodMessage, propertyInfo), (float) defaultValue);
				}
				else {
					value = UnityEngine.PlayerPrefs.GetFloat(GetKey(methodMessage, propertyInfo));
				}
			}
			else if (propertyInfo.PropertyType == typeof(bool)) {
				if (defaultValue != null) {
					// Only a saved 1 reads as true.
					value = UnityEngine.PlayerPrefs.GetInt(GetKey(methodMessage, propertyInfo), ((bool) defaultValue) ? 1 : 0) == 1 ? true : false;
				}
				else {
					value = UnityEngine.PlayerPrefs.GetInt(GetKey(methodMessage, propertyInfo)) == 1 ? true : false;
				}
			}
			else if (propertyInfo.PropertyType == typeof(DateTime)) {
				if (defaultValue != null) {
					value = DateTime.Parse(UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo), defaultValue.ToString()));
				}
				else {
					value = DateTime.Parse(UnityEngine.PlayerPrefs.GetString(GetKey(methodMessage, propertyInfo)));
				}
			}
		}
		
		// For unsupported property types, value stays null and the getter's own return message is
		// kept.
		if (value != null) {
			returnMessage = new ReturnMessage(value, methodMessage.Args, methodMessage.ArgCount, methodMessage.LogicalCallContext, methodMessage);
		}
	}
	
	public void Set (IMessage message)
	{
		lock(lockObj) {
			IMethodCallMessage methodMessage = message as IMethodCallMessage;
			PropertyInfo propertyInfo = AopAttributeHelper.GetPropertyInfo(methodMessage);
			if (propertyInfo != null) {
				if (propertyInfo.PropertyType == typeof(string)) {
					UnityEngine.PlayerPrefs.SetString(GetKey(methodMessage, propertyInfo), methodMessage.Args[0].ToString());
				}
				else if (propertyInfo.PropertyType == typeof(int)) {
					UnityEngine.PlayerPrefs.SetInt(GetKey(methodMessage, propertyInfo), (int) methodMessage.Args[0]);
				}
				else if (propertyInfo.PropertyType == typeof(long)) {
					// long is saved as text because PlayerPrefs has only 32-bit integers.
					UnityEngine.PlayerPrefs.SetString(GetKey(methodMessage, propertyInfo), methodMessage.Args[0].ToString());
				}
				else if (propertyInfo.PropertyType == typeof(float)) {
					UnityEngine.PlayerPrefs.SetFloat(GetKey(methodMessage, propertyInfo), (float) methodMessage.Args[0]);
				}
				else if (propertyInfo.PropertyType == typeof(bool)) {
					UnityEngine.PlayerPrefs.SetInt(GetKey(methodMessage, propertyInfo), ((bool) methodMessage.Args[0]) ? 1 : 0);
				}
				else if (propertyInfo.PropertyType == typeof(DateTime)) {
					// Written with ToString and read back with DateTime.Parse, so both sides use
					// the current culture's format.
					UnityEngine.PlayerPrefs.SetString(GetKey(methodMessage, propertyInfo), methodMessage.Args[0].ToString());
				}
			}
		}
	}

	public string GetKey(IMethodCallMessage message, PropertyInfo propertyInfo) 
	{
		try {
			AopPrefAttribute attr = AopAttributeHelper.GetAttr<AopPrefAttribute>(message);
			if (attr != null && !string.IsNullOrEmpty(attr.Key)) {
				return attr.Key;
			}
			// Keeps the type name before the first comma and removes every "get" and "set" from
			// the method name. For example, "Ns.Player, Asm" with "set_score" gives
			// "Ns.Player__score", and "get_target" becomes "_tar".
			return message.TypeName.Split(',')[0] + "_" + message.MethodName.Replace("get", string.Empty).Replace("set", string.Empty);
		}
		catch (Exception e) {
			Dev.Log.E(e);
			// The fallback uses the full type name without splitting at the comma.
			return message.TypeName + "_" + message.MethodName.Replace("get", string.Empty).Replace("set", string.Empty);
		}
	}

	public object GetDefaultValue(IMethodCallMessage message, PropertyInfo propertyInfo)
	{
		// Null, meaning no attribute, sends Get down the no-default branches.
		AopPrefAttribute attr = AopAttributeHelper.GetAttr<AopPrefAttribute>(message);
		if (attr != null) {
			return attr.DefaultValue;
		}
		return null;
	}

	#endregion

	#region IMessageHandler implementation

	public void SyncPostprocess (IMessage message, ref IMessage returnMessage)
	{
		try {
			// The get branch needs a method return message; the set branch needs a method call
			// message. Any error is logged, not rethrown.
			if (returnMessage is IMethodReturnMessage && AopAttributeHelper.IsGetMethod(message)) {
				Get(message, ref returnMessage);
			}
			else if (message is IMethodCallMessage && AopAttributeHelper.IsSetMethod(message)) {
				Set(message);
			}
		}
		catch (Exception e) {
			Dev.Log.E(e);
		}
	}

	#endregion

	#region IMessageHandler implementation

	public void SyncPreprocess (IMessage message)
	{
	}

	#endregion

	#region IMessageHandler implementation

	public void AyncPreprocess (IMessage message)
	{
	}

	public void AyncPostprocess (IMessage message, ref IMessageCtrl messageCtrl)
	{
	}

	#endregion
}
