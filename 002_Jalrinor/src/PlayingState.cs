/*
 * Resumes play by hiding the pause panel. This state and PauseState name each other as LastState,
 * and leaving this one does nothing.
 */
using System.Collections;
using Jalrinor.UI;
using Jalrinor.Cs;
using UnityEngine;

/// <summary>
/// 玩家继续游戏State
/// 
/// @see PauseState
/// </summary>
public class PlayingState : AbsShooterCoroutineUIState
{
	public PlayingState() {
	
	}

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
		// Only hides the panel; time scale is restored in PauseState.Usurped, not here.
		GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(false);
		yield return null;
	}

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
	{
		yield return null;
	}

	public override string Key()
	{
		return "STATE_PLAYING";
	}

	public override AbsUIState LastState
	{
        get { return SingletonScript<ShooterUIManager>.Instance.Get("STATE_PAUSE"); }
	}
}
