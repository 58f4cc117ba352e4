/*
 * On entry, unless the ShooterLoading scene is already loaded, starts an asynchronous load of it
 * through SceneManager with the Handler singleton and then records the current scene name.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Scenes;

public class LoadingState : AbsShooterNormalUIState
{
    public string originalSceneName;

	public override void Usurp(AbsUIState state, params object[] messages)
	{
		// Skipping this when already in ShooterLoading keeps the loading scene from being loaded
		// again.
		if (Application.loadedLevelName != "ShooterLoading")
		{
			SceneManager.Instance.LoadLevelAsync("ShooterLoading",originalSceneName, Jalrinor.Cs.SingletonScript<Handler>.Instance);
			originalSceneName = Application.loadedLevelName;
		}
	}
	public override void Usurped(AbsUIState state, params object[] messages)
	{
	}
	
	public override string Key()
	{
		return "STATE_LOADING";
	}
}
