/*
 * Shows the mission victory panel and records progress. It marks the game won, recounts finished
 * tasks, binds the three task rows, shows icons of dropped items, unlocks the next mission when
 * its conditions hold, and saves the current mission as tried on a ThreadHandler run that also
 * refreshes the cached star count. It then submits a level-up binder, shows the feature view and
 * logs the first win of each mission once. Usurped hides the panel and restores time scale, except
 * when a LevelupState or RateState takes over.
 */
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

/// <summary>
/// 玩家胜利State
/// </summary>
public class WinState : AbsShooterPanelCoroutineUIState
{
	public WinState() {
	
	}

    public override void Reset(AbsUIState fromState, params object[] messages)
    {
    }

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
        Singleton<GameContext>.Instance.og_win = true;

        GameObjectPool.Instance.Find("win_01panel").SetActiveRecursively(true);

		var param = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");

		param.missionInfo.CalcFinishedTaskCount ();

	    // Requires at least three task infos in the mission.
	    Submit(new UITaskInfoBinder("win_01_txt01", null, "win_01_star01", param.missionInfo.taskInfos[0]));
        Submit(new UITaskInfoBinder("win_01_txt02", null, "win_01_star02", param.missionInfo.taskInfos[1]));
        Submit(new UITaskInfoBinder("win_01_txt03", null, "win_01_star03", param.missionInfo.taskInfos[2]));

        // Icons are collected only for drops flagged true, so the list holds 0 to 3 entries in
        // item1, item2, item3 order.
        var icons = new List<string>();
        if (param.missionInfo.item1droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item1).icon);
        }

        if (param.missionInfo.item2droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item2).icon);
        }

        if (param.missionInfo.item3droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item3).icon);
        }

        // Cards fill from the right. For example, with only drops 1 and 3, item1's icon goes to
        // card03 and item3's to card02, and card01 is not set here.
        for (int i = 0; i < icons.Count; ++i)
        {
            if (0 == i)
            {
                NGUIRes.SetIcon("win_01_card03", icons[i]);
            }
            if (1 == i)
            {
                NGUIRes.SetIcon("win_01_card02", icons[i]);
            }
            if (2 == i)
            {
                NGUIRes.SetIcon("win_01_card01", icons[i]);
            }
        }

        var lastMissionInfo = param.missionInfo;
        var nextMissionInfo = ShooterData.Instance.GetNextMissionInfo(param.missionInfo.ID);
        if (nextMissionInfo != null)
        {
            // The condition reduces to: tutorials_all is false, or tutorials_mission or
            // tutorials_upgrade is true.
            if (!Singleton<GameContext>.Instance.tutorials_all || (Singleton<GameContext>.Instance.tutorials_all && (Singleton<GameContext>.Instance.tutorials_mission || Singleton<GameContext>.Instance.tutorials_upgrade)))
            {
                // && binds tighter than ||, so this reads (needs download && downloaded) || !needs
                // download; the group can open when it needs no download or already has one.
                var canOpen = ShooterData.Instance.IsNeedDownload(nextMissionInfo.mission_group) && ShooterData.Instance.IsDownloaded(nextMissionInfo.mission_group) || !ShooterData.Instance.IsNeedDownload(nextMissionInfo.mission_group);
                if (canOpen)
                {
                    // Unlocks when the next mission is in the same group as the one just won, or
                    // when total stars reach its star_limit; for example, star_limit 30 opens with
                    // 30 stars but not with 29.
                    if (lastMissionInfo.mission_group == nextMissionInfo.mission_group || nextMissionInfo.star_limit <= ShooterData.Instance.GetMissionStarCount())
                    {
                        if (nextMissionInfo.is_locked)
                        {
                            // The flag is cleared in memory at once and persisted on the
                            // background run, so a save happens only when the mission was locked.
                            nextMissionInfo.is_locked = false;
                            SingletonScript<ThreadHandler>.Instance.Run(() =>
                                {
                                    ShooterData.Instance.Update(nextMissionInfo);
                                    return 0;
                                });
                        }
                    }
                }
            }
        }

		// isTried is set before the background save, so the persisted record includes it.
		param.missionInfo.isTried = true;
        SingletonScript<ThreadHandler>.Instance.Run(() =>
        {
            ShooterData.Instance.Update(param.missionInfo);
            return 0;
        }, _ =>
        {
            // The second delegate takes the save's result, unused here, and reloads st_star_count
            // from ShooterData.
            Singleton<GameContext>.Instance.st_star_count = ShooterData.Instance.GetMissionStarCount();
        });

        IsAvailable = true;

        Submit(new LevelUp("win_01_lv01", "win_01_progress01", "win_01_nub01", "win_01_nub02", true));

        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);

        // The key is the mission ID plus "_win_first"; an ID of M1 gives "M1_win_first", so the
        // event fires once per mission.
        if (!Singleton<GameContext>.Instance.GetKvPref<bool>(param.missionInfo.ID + "_win_first"))
        {
            Singleton<FlurryLogger>.Instance.Level_Complete_First(param.missionInfo.ID, Singleton<GameContext>.Instance.st_install_day);
            Singleton<GameContext>.Instance.SetKvPref(param.missionInfo.ID + "_win_first", true);
        }

        yield return null;
	}

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // Leaving for a LevelupState or RateState leaves the panel and time scale as they are.
        if (!(state is LevelupState) && !(state is RateState))
        {
            // In the loading scenes only Unity's Time.timeScale is reset; the panel and ticker are
            // untouched.
            if (Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
            {
                GameObjectPool.Instance.Find("win_01panel").SetActiveRecursively(false);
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
		return "STATE_WIN";
	}

	public override AbsUIState LastState
	{
		get { return null; }
	}

    public override string GoName()
    {
        return "win_01panel";
    }
}
