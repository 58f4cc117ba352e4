/*
 * Fills the PVP enemy list from server responses and starts a PVP match when a row's fire button
 * is clicked. Start and OnDestroy add and remove OnRecv on the shared client pool, and each
 * response goes to Reset. Reset keeps only ranking, login and monthly-top responses that arrive
 * while a PVP screen is showing. ResetView fills each row and binds its button to OnFireClick
 * through an Info object. OnFireClick builds a PVP MissionInfo with a random scene from sScenes,
 * stores it with the player and enemy as the "ShooterPlaying" scene param, and moves the UI to
 * STATE_READY.
 */
using Dev;
using com.veltevia.gameserver.shooter;
using System.Collections.Generic;
using System.Linq;
using Jalrinor.UI;
using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Scenes;
using Jalrinor.Tasks;
using Jalrinor.Excel;

public class PvpEnemiesAdapter : AbsListAdapter<ShooterResponse.Types.ShooterUser>
{
    /// <summary>
    /// Player block of the last accepted response; ResetView reads its Challengers to mark revenge
    /// targets, and OnFireClick passes it into the match.
    /// </summary>
    ShooterResponse.Types.ShooterUser playerInfo;

    void Start()
    {
        ShooterClientPool.Instance.onRecv += OnRecv;
    }

    void OnDestroy()
    {
        ShooterClientPool.Instance.onRecv -= OnRecv;
    }

    public void Reset(ShooterResponse response)
    {
        if (response != null)
        {
            if (response.Code == ShooterResponseCode.RESPONSE_RESULT_GET_RANK || response.Code == ShooterResponseCode.RESPONSE_RESULT_LOGIN || response.Code == ShooterResponseCode.RESPONSE_RESULT_TOP9_MONTH)
            {
                // The list is replaced only when the current UI state is one of these four or the
                // "pvppanel" object is active, so responses arriving on other screens leave it
                // untouched.
                if (("STATE_NET".Equals(ShooterUIManager.Instance.currentStateName)) ||
                    ("STATE_PVP".Equals(ShooterUIManager.Instance.currentStateName)) ||
                    ("STATE_PVP_SHOP".Equals(ShooterUIManager.Instance.currentStateName)) ||
                    ("STATE_PVP_REWARDED".Equals(ShooterUIManager.Instance.currentStateName)) ||
                    (GameObjectPool.Instance.Find("pvppanel").gameObject.active))
                {
                    playerInfo = response.Player;
                    Items = response.Enemies.EnemiesList.ToList();
                    // Enemies with a negative rank go first and count as equal to each other; the
                    // rest sort by ascending rank. Example: ranks 5, -1, 2 become -1, 2, 5.
                    System.Comparison<ShooterResponse.Types.ShooterUser> sortComparison = (r1, r2) =>
                    {
                        if (r1.Rank < 0 && r2.Rank < 0)
                        {
                            return 0;
                        }
                        else if (r1.Rank < 0)
                        {
                            return -1;
                        }
                        else if (r2.Rank < 0)
                        {
                            return 1;
                        }
                        else
                        {
                            return r1.Rank.CompareTo(r2.Rank);
                        }
                    };
             
                    Items.Sort(sortComparison);
                    // The base Reset() is called only after sorting, so rows are built from the
                    // sorted list.
                    Reset();
                }
                   
            }
        }
    }

    public override void ResetView(int index, GameObject view)
    {
        ShooterResponse.Types.ShooterUser user = GetItem(index);
        if (user != null)
        {
            WeaponInfo weaponInfo1 = ShooterData.Instance.GetWeaponInfo(user.Weapon1);
            WeaponInfo weaponInfo2 = ShooterData.Instance.GetWeaponInfo(user.Weapon2);
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemyname1"), string.Format("Name:{0}", user.Name));
			// Ranks are zero-based: 0 shows "#1" and 41 shows "#42"; a negative rank or one above
			// 999999 shows "#999999+".
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemylv1"), string.Format("#{0}", user.Rank<0 || user.Rank> 999999 ? "999999+":(user.Rank + 1).ToString()));
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemyrank1"), string.Format("Score:{0}", user.Score));
            // Power is the sum of both weapons' power; a missing second weapon counts as 0.
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemypower1"), string.Format("Power:{0}", weaponInfo1.power + (weaponInfo2 == null ? 0 : weaponInfo2.power)));
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemyreward1/pvp_enemyreward1Text"), string.Format("+{0}", user.MedalReward.ToString()));
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view , "pvp_enemyicon1"), ShooterData.GetMilitaryIcon(user.Rank), true);

            Info info = new Info();
            info.index = index;
            info.enemy = user;
            NGUIClick click = GetViewComponent<NGUIClick>(view, "pvp_enemyfire1/pvp_enemyfire1Button");
            // Row views are reused for other items, so old handlers are cleared before this row's
            // Info and OnFireClick are bound.
            click.ClearListener();
            click.obj = info;
            click.onClick += OnFireClick;

            // The revenge label is shown only for enemies whose PublicId is among the player's
            // challengers.
            if (playerInfo.HasChallengers && playerInfo.Challengers.Contains(user.PublicId))
            {
                GetViewComponent<UILabel>(view, "pvp_enemyreward1/pvp_Revenge01").enabled = true;
            }
            else
            {
                GetViewComponent<UILabel>(view, "pvp_enemyreward1/pvp_Revenge01").enabled = false;
            }
        }
    }

    void OnRecv(ShooterResponse response)
    {
        Reset(response);
    }

    /// <summary>
    /// Candidate battle scenes; GetScene picks one at random among those that SceneExist accepts.
    /// </summary>
    private static string[] sScenes = {
		"Terrain_Cargo_1-Cargo_3",
		"Terrain_Cargo_1-Cargo_4",
		"Terrain_Cargo_2-Cargo_1",
		"Terrain_Cargo_2-Cargo_2",
		"Terrain_City_1-City_3",
		"Terrain_City_1-City_4",
		"Terrain_City_2-City_1",
		"Terrain_City_2-City_2",
		"Terrain_Desert_1-Desert_1",
		"Terrain_Desert_1-Desert_2",
		"Terrain_Desert_2-Desert_3",
		"Terrain_Desert_2-Desert_4",
		"Terrain_Station_1-Station_1",
		"Terrain_Station_1-Station_2",
		"Terrain_Station_2-Station_3",
		"Terrain_Station_2-Station_4",
	};

	private static string GetScene()
    {
		// The float Range with upper bound Length - 0.01 gives 0 to 15.99 for these 16 entries,
		// and the cast truncates that to an index from 0 to 15. A new index is drawn until
		// SceneExist accepts the scene.
		string scene = sScenes[(int)UnityEngine.Random.Range(0, sScenes.Length - 0.01f)];
		while (!SceneExist(scene))
		{
			scene = sScenes[(int)UnityEngine.Random.Range (0, sScenes.Length - 0.01f)];
		}
		return scene;
	}

	/// <summary>
	/// Loaded on the first SceneExist call and reused by every later call.
	/// </summary>
	private static List<MissionGroup> missionGroups = null;

	/// <summary>
	/// A scene counts as present when the asset bundle loader gives no bundle name for it or no
	/// mission group lists it in download_urls; otherwise the result is isDownloaded() of the last
	/// group that lists it.
	/// </summary>
	private static bool SceneExist(string sceneName)
	{
		bool exist = true;
		if (missionGroups == null)
		{
			missionGroups = ShooterData.Instance.SelectAll<MissionGroup>();
		}
		string bundleName = AssetBundleLoader.Instance.GetAssetBundleNameWithExt(sceneName);
		if (!string.IsNullOrEmpty (bundleName))
		{
			for (int i = 0; i < missionGroups.Count; i++)
			{
				MissionGroup mg = missionGroups[i];
				if (mg.download_urls.Contains(sceneName))
				{
					exist = mg.isDownloaded();
				}
			}
		}
		return exist;
	}
	
	void OnFireClick(GameObject go, object obj)
	{
		try
		{
			Info info = (Info)obj;
			
            MissionInfo missionInfo = new MissionInfo();
            missionInfo.ID = "MissionInfo_Pvp";
            missionInfo.name = "MissionInfo_Pvp";
            missionInfo.night_vision = false;
			missionInfo.mission_scene = GetScene();
			// Fixed PVP values: 3 energy, time 180 and three task ids.
			missionInfo.energy_cost = 3;
            missionInfo.time = 180;
			missionInfo.type = (int)MissionType.PVP;
            missionInfo.win_trigger = string.Empty;
            missionInfo.lose_trigger = string.Empty;
            missionInfo.win_settlement = string.Empty;
            missionInfo.tasks = "TaskInfo_28,TaskInfo_29,TaskInfo_30";
			
            // Init runs after all fields are set, and the mission id is then stored as the game
            // context's current mission.
            missionInfo.Init();
            Singleton<GameContext>.Instance.tmp_current_mission = missionInfo.ID;

			PlayingSceneParam sceneParam = new PlayingSceneParam();
			sceneParam.missionInfo = missionInfo;
			sceneParam.playerInfo = playerInfo;
			sceneParam.enemyInfo = info.enemy;
			// ReadyAdapter.Reset looks up a PlayingSceneParam under this same "ShooterPlaying" key
			// and reads its missionInfo and enemyInfo.
			SceneManager.Instance.SetSceneParam("ShooterPlaying", sceneParam);
			
			ShooterUIManager.Instance.Next("STATE_READY", missionInfo);
			
			Singleton<FlurryLogger>.Instance.PVP_Enemy_Level(info.index);
		}
		catch (System.Exception e)
		{
			// Any exception is logged and not rethrown; the steps after the failing one do not
			// run.
			Log.E(e);
		}
	}

	/// <summary>
	/// Carries a row's list index and enemy to OnFireClick through the click's obj field; the index
	/// is passed to the logger.
	/// </summary>
	public class Info
	{
		public int index;
		public ShooterResponse.Types.ShooterUser enemy;
	}
}
