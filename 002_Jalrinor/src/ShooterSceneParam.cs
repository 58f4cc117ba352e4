/*
 * Resolves the parameter object for a named scene through SceneManager, and builds one with fixed
 * values when none is stored. GetSceneParam asks SceneManager first. On a miss, GetSceneParamDebug
 * builds a MainSceneParam or PlayingSceneParam by name, stores it back with
 * SceneManager.SetSceneParam and returns it, so a second lookup for the same name finds the stored
 * object.
 */
using System.Collections.Generic;
using Jalrinor.Excel;
using Jalrinor.Scenes;
using UnityEngine;
using com.veltevia.gameserver.shooter;

public class ShooterSceneParam : SceneParam {

	private static Dictionary<string,int> vi;

    public ShooterSceneParam() {
        
    }

    /// <summary>
    /// If the stored param is of another subtype, the as cast gives null and the fallback is not
    /// tried.
    /// </summary>
    public static T GetSceneParam<T>(string sceneName) where T : ShooterSceneParam {
		SceneParam sceneParam = SceneManager.Instance.GetSceneParam(sceneName);
        if (sceneParam != null) {
            return sceneParam as T;
        }
        // Reached only when SceneManager returns null for this name.
        return GetSceneParamDebug<T>(sceneName);
    }

    public static T GetSceneParamDebug<T>(string sceneName) where T : ShooterSceneParam {
		ShooterSceneParam sceneParam = null;
		// A name other than these two cases leaves sceneParam null, and that null is still stored
		// and returned.
		switch (sceneName) {
		case "ShooterMain":
			sceneParam = new MainSceneParam() {
				uiStateName = "STATE_MAIN"
			};
			break;
		case "ShooterPlaying":
			PlayingSceneParam playingSceneParam = new PlayingSceneParam();
			// The mission id is written to GameContext before the lookup, so other code that reads
			// tmp_current_mission sees the same mission.
			Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_current_mission = "MissionInfo_05";
			playingSceneParam.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>(Jalrinor.Cs.Singleton<GameContext>.Instance.tmp_current_mission);
			// These fields are overridden before Init, so Init runs on the changed values.
			playingSceneParam.missionInfo.time = 1000;
			playingSceneParam.missionInfo.type = MissionInfo.TYPE_NORMAL;
			playingSceneParam.missionInfo.night_vision = false;
			playingSceneParam.missionInfo.Init();
			{
				ShooterResponse.Types.ShooterUser.Builder playerInfoBuilder = new ShooterResponse.Types.ShooterUser.Builder ();
				playerInfoBuilder.PublicId = "PublicId";
				playerInfoBuilder.Name = "Test Player";
				playerInfoBuilder.Score = 100L;
				playerInfoBuilder.Rank = 12L;
				playerInfoBuilder.Level = 2;
				playerInfoBuilder.Medal = 99;
				playerInfoBuilder.Challengers = string.Empty;
				playerInfoBuilder.Weapon1 = "WeaponInfo_01";
				playerInfoBuilder.Weapon1Levels = "1,1,1,1";
				playerInfoBuilder.Weapon2 = "WeaponInfo_02";
				playerInfoBuilder.Weapon2Levels = "2,2,2,2";
				playingSceneParam.playerInfo = playerInfoBuilder.Build();
			
				ShooterResponse.Types.Rewards.Builder rewardsBuilder = new ShooterResponse.Types.Rewards.Builder();
					ShooterResponse.Types.Reward.Builder rewardBuilder = new ShooterResponse.Types.Reward.Builder();
					rewardBuilder.ItemTitle = "ItemTitle1";
					rewardBuilder.ItemId = "item01";
					rewardBuilder.ItemIcon = "UI/All0.money_02";
					rewardBuilder.ItemCount = 10;
					rewardsBuilder.AddReward(rewardBuilder.Build());

					rewardBuilder.ItemTitle = "ItemTitle2";
					rewardBuilder.ItemId = "item02";
					rewardBuilder.ItemIcon = "UI/All0.gold_02";
					rewardBuilder.ItemCount = 100;
					rewardsBuilder.AddReward(rewardBuilder.Build());

					rewardBuilder.ItemTitle = "ItemTitle3";
					rewardBuilder.ItemId = "item03";
					rewardBuilder.ItemIcon = "UI/All0.power_02";
					rewardBuilder.ItemCount = 1000;
					rewardsBuilder.AddReward(rewardBuilder.Build());
				playerInfoBuilder.Rewards = rewardsBuilder.Build();

			
				// The enemy is built from the same playerInfoBuilder, so it keeps the player's id,
				// score, medal, weapons and the Rewards set above, and changes only name, level,
				// rank and MedalReward. For example, the name becomes "Enemy" followed by a float
				// from 0 to 1.
				playerInfoBuilder.Name = "Enemy" + Random.value;
				playerInfoBuilder.Level = 5;
				playerInfoBuilder.Rank = 5;
				playerInfoBuilder.MedalReward = 30;
				playingSceneParam.enemyInfo = playerInfoBuilder.Build();
			}
			sceneParam = playingSceneParam;
			break;
		}
		// Storing the result means later GetSceneParam calls for this name return this object and
		// skip the fallback.
		SceneManager.Instance.SetSceneParam(sceneName, sceneParam);
		return sceneParam as T;
    }

    public static void SetSceneParam(string sceneName, ShooterSceneParam sceneParam) {
        SceneManager.Instance.SetSceneParam(sceneName, sceneParam);
    }
}
