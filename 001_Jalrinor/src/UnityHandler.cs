/*
 * Singleton MonoBehaviour that turns incoming string messages into typed C# events. Handle parses
 * an enum name, PurchaseSuccess parses an int id, and GetServerTime parses a long. Each raises its
 * event only when it has subscribers, and Clear removes all subscribers.
 */
using UnityEngine;
using System;
using Jalrinor.Cs;
using Jalrinor.Events;
using Dev;
public class UnityHandler : SingletonScript<UnityHandler>
{
	public UnityHandler() {}

	public enum Message {
		onCreate = 0,
		onStart = 1,
		onResume = 2,
		onPause = 3,
		onStop = 4,
		onDestroy = 5,
		onFullScreenClosed = 6,
		NETWORK_TIMEOUT = 7,
	}
	
	public void Handle(string message) {
		if (onHandle != null) {
			onHandle(GetMessage(message));
		}
	}
	
	public delegate void OnHandle(Message message);
	public event OnHandle onHandle;

	public void PurchaseSuccess(string id) {
		if (onPurchaseSuccess != null) {
			// A non-numeric id makes int.Parse throw before any subscriber runs.
			onPurchaseSuccess(int.Parse(id));
		}
	}

	public delegate void OnPurchaseSuccess(int id);
	public event OnPurchaseSuccess onPurchaseSuccess;

	public void GetServerTime(string time) {
		if (onGetServerTime != null) {
			onGetServerTime(long.Parse(time));
		}
	}
	
	public delegate void OnGetServerTime(long time);
	public event OnGetServerTime onGetServerTime;

	public void Clear() {
		onHandle = null;
		onPurchaseSuccess = null;
		onGetServerTime = null;
	}

	public static Message GetMessage(string message) {
		// Enum.Parse is case-sensitive and takes a name or a number, so "onPause" and "3" both
		// give onPause. An unknown name throws.
		return (Message) Enum.Parse(typeof(Message), message);
	}
}
