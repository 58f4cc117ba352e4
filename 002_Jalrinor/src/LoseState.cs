/*
 * Puts up the mission-failed panel. It marks the game context as lost, counts the failure, binds
 * the mission's three task rows with their star sprites switched off, and submits a level-progress
 * binder. It then restarts the panel's anchor and alpha tweens and logs the failure. When another
 * state takes over, the panel is hidden and time scale goes back to 1, unless that state is a
 * LevelupState.
 */
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

/// <summary>
/// 玩家失败State
/// </summary>
public class LoseState : AbsShooterPanelCoroutineUIState
{
	public LoseState() {
	
	}

    public override void Reset(AbsUIState fromState, params object[] messages)
    {
    }

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
        Singleton<GameContext>.Instance.og_win = false;
        // tmp_failed goes up on every entry into this state, so entering it again counts a second
        // failure.
        ++Singleton<GameContext>.Instance.tmp_failed;

        GameObjectPool.Instance.Find("lose_01panel").SetActiveRecursively(true);

		var param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

		// Indexes 0 to 2 require the mission to hold at least three task infos.
		Submit (new UITaskInfoBinder ("lose_01_txt01", null, "lose_01_star01", param.missionInfo.taskInfos[0]));
        Submit(new UITaskInfoBinder("lose_01_txt02", null, "lose_01_star02", param.missionInfo.taskInfos[1]));
        Submit(new UITaskInfoBinder("lose_01_txt03", null, "lose_01_star03", param.missionInfo.taskInfos[2]));

        NGUIRes.SetEnabled("lose_01_star01", false);
        NGUIRes.SetEnabled("lose_01_star02", false);
        NGUIRes.SetEnabled("lose_01_star03", false);

		IsAvailable = true;

        // The last argument is false here, while WinState passes true.
        Submit(new LevelUp("lose_01_lv01", "lose_01_progress01", "lose_01_nub01", "lose_01_nub02", false));

        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);

        var anchor = GameObjectPool.Instance.FindComponent<TweenAnchor>("lose_01panel");
        var alpha = GameObjectPool.Instance.FindComponent<TweenAlpha>("lose_01panel");

        // Calling ResetToBeginning before enabling replays the slide and fade from their start on
        // each opening, not from where an earlier run left them.
        anchor.ResetToBeginning();
        anchor.enabled = true;

        alpha.ResetToBeginning();
        alpha.enabled = true;

        Singleton<FlurryLogger>.Instance.Level_Failed(param.missionInfo.ID, Singleton<GameContext>.Instance.st_install_day);
        yield return null;
	}

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // When a LevelupState takes over, the panel and time scale are left as they are.
        if (!(state is LevelupState))
        {
            // In the two loading scenes the panel and the game ticker are left alone, and only
            // Unity's global Time.timeScale is reset.
            if (Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
            {
                GameObjectPool.Instance.Find("lose_01panel").SetActiveRecursively(false);
                SingletonScript<ShooterGameTricker>.Instance.timeScale = 1.0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
        yield return null;
    }

	public override string Key()
	{
		return "STATE_LOSE";
	}

	public override AbsUIState LastState
	{
		// Returns null, whereas PauseState names STATE_PLAYING here.
		get { return null; }
	}

    public override string GoName()
    {
        return "lose_01panel";
    }
}
