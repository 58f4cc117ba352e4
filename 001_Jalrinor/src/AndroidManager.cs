/*
 * Lazily created singleton that asks the current Android activity for its version through a Java
 * call when it is built, and stores 7 if that call throws.
 */
using UnityEngine;
using Jalrinor.Cs;
using System;

public class AndroidManager 
{
	private static AndroidManager sAndroidManager;
	public const bool IS_USE_ANDROID = true;

	private int androidVersion = 12;

	private AndroidManager() {
		try {
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			androidVersion = activity.Call<int>("getAndroidVersion");
		}
		catch (System.Exception e) {
			Dev.Log.E(e);
			androidVersion = 7;
		}
	}


	public static AndroidManager Instance
	{
		get
		{
			if (sAndroidManager == null)
			{
				sAndroidManager = new AndroidManager();
			}
			return sAndroidManager;
		}
	}

	public bool IsHigherThan23() {
		// The result is true only for stored values above 11; for example, the fallback 7 gives
		// false.
		return androidVersion > 11;
	}
}
