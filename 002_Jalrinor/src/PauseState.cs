/*
 * Pauses play by showing the pause panel, setting the game ticker's time scale to 0, binding the
 * mission's three task rows, stopping three sound effects and the start-menu music, and showing
 * the feature view. Usurped undoes this: outside the loading scenes it hides the panel and
 * restores time scale 1, it restarts the music only on high-level systems, and it hides the
 * feature view. LastState names STATE_PLAYING, and PlayingState names this state in return.
 */
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

/// <summary>
/// 游戏暂停State
/// </summary>
public class PauseState : AbsShooterCoroutineUIState
{
	public PauseState() {
	
	}

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(true);
		// Setting the ticker's scale to 0 is what freezes gameplay, and Usurped sets it back to 1.
		SingletonScript<ShooterGameTricker>.Instance.timeScale = 0.0f;

		var param = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");

		// Requires at least three task infos in the current mission.
		Submit (new UITaskInfoBinder ("pause_01_txt01", null, "pause_01_star01", param.missionInfo.taskInfos [0]));
		Submit (new UITaskInfoBinder ("pause_01_txt02", null, "pause_01_star02", param.missionInfo.taskInfos [1]));
		Submit (new UITaskInfoBinder ("pause_01_txt03", null, "pause_01_star03", param.missionInfo.taskInfos [2]));

        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_vehicle");
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_uav");
		SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_heart");

        SingletonScript<ShooterSoundManager>.Instance.StopMusic("m_startmenu2");

		Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
		yield return null;
	}

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // In the loading scenes the panel and ticker are untouched, and only Unity's
        // Time.timeScale is reset to 1.
        if (Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
        {
            GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(false);
            SingletonScript<ShooterGameTricker>.Instance.timeScale = 1.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }

        // On systems that are not high-level, the music stopped in Usurp stays off after resuming.
        if (SysInfoManager.IsSysLevelHigh)
        {
            SingletonScript<ShooterSoundManager>.Instance.PlayMusic("m_startmenu2");
        }

        Platform.HideFeatureview();
		yield return null;
	}

	public override string Key()
    {
		return "STATE_PAUSE";
	}

	public override AbsUIState LastState
	{
        get { return SingletonScript<ShooterUIManager>.Instance.Get("STATE_PLAYING"); }
	}
}
