/*
 * Quit dialog that appears instantly with no feature view, with STATE_MAIN as its previous state.
 * Its panel depends on Platform.IsFullScreenSmallIsReady: quitgame_01panel when ready,
 * quitgame_02panel otherwise. The same check decides whether Suppress shows or hides exit ads.
 * Suppressed hides exit ads before the base exit runs.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class QuitState : AbsShooterDialogCoroutineUIState
{
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		// Runs the base Usurp sequence, so the panel is activated and the feature view handled
		// just as on first entry.
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		
		if(Platform.IsFullScreenSmallIsReady())
		{
			Platform.ShowExitAds();
		}else{
			Platform.HideExitAds();
		}
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		Platform.HideExitAds();
		
		IEnumerator coroutine = base.Suppressed(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	public override string GoName()
	{
		if(Platform.IsFullScreenSmallIsReady())
		{
			return "quitgame_01panel";
		}
		return "quitgame_02panel";
	}
	public override string Key()
	{
		return "STATE_QUIT";
	}
	public override AbsUIState LastState
	{
		get
		{
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
		}
	}
}
