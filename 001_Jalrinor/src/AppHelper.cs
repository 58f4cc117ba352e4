/*
 * Static helpers that call the onRate and onShowMore static methods of an Android Java class
 * through Unity's Java bridge.
 */
using UnityEngine;

public class AppHelper {
	public AppHelper() {
	}

	public static void Rate(string packageName){
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.gamemenu.engine.SDK");
		unityPlayer.CallStatic ("onRate");
	}
	
	public static void MoreGames(){
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.gamemenu.engine.SDK");
		unityPlayer.CallStatic ("onShowMore");
	}
}
