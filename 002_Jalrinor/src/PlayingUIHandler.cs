/*
 * Maps UI object names to gameplay actions during play. OnHandleAction handles click actions by
 * the event object's name, and OnPressed, subscribed in Awake, handles press and release. Restart,
 * next, PvP and quit actions share lastTime and need more than 2 s since the last accepted one, so
 * a restart at 10.0 s makes a next-mission tap at 11.5 s do nothing. Unknown names are ignored,
 * and OnHandleAction always returns false.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Tasks;
using Jalrinor.Sounds;
using Jalrinor.Scenes;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Cs;

public class PlayingUIHandler : ShooterUIHandler {
	
	private float lastTime = 0f;
	
	public override void Awake ()
	{
		base.Awake ();
		UIActionHandler.Instance.onPressed += OnPressed;
	}
	
	public override bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
	{
		bool result = false;
		switch(uiEvent.gameObject.name){
		case "war_01_item_bg_01":
			Submit(new PlayerUseSkillTask(0));
			break;
		case "war_01_item_bg_02":
			Submit(new PlayerUseSkillTask(1));
			break;
		case "war_01_item_bg_03":
			Submit(new PlayerUseSkillTask(2));
			break;
		case "war_01_pause_01":
		case "war_01_bgpuase01":
			// Pausing from the play screen works only while a game timer exists and its current
			// time is above 0.
			if(GameManager.Instance.gameTimer != null && GameManager.Instance.gameTimer.CurrentTime > 0f){
				BackState();
			}
			break;
		case "pause_01_btn01":
		case "pause_01_close01":
			BackState();
			break;
		case "pause_01_btn02":
		case "lose_01_btn01":
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				Submit(new UIRestartMission());
			}
			break;
		// Before restarting after a win, the next mission is unlocked if it is in the same group
		// or the player's total stars reach its star_limit. For example, a limit of 30 with 32
		// stars unlocks it across groups. The change is saved only when the mission was locked.
		case "win_01_btn03":
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
				MissionInfo cmi = param.missionInfo;
				MissionInfo nmi = ShooterData.Instance.GetNextMissionInfo(param.missionInfo.ID);
				if(nmi != null){
					if(cmi.mission_group == nmi.mission_group || nmi.star_limit <= ShooterData.Instance.GetMissionStarCount()){
						if(nmi.is_locked){
							nmi.is_locked = false;
							ShooterData.Instance.Update(nmi);
						}
					} 
				}
				Submit(new UIRestartMission());
			}
			break;
		case "win_01_btn01":
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				Submit(new UINextMission());
			}
			break;
		case "pvpwin_01_btn01":
		case "pvplose_01_btn01":  
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				Submit(new UIPvpMission());
			}
			break;
		case "pause_01_btn03":
		case "lose_01_btn02":
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				Submit(new UIQuitMission());
			}
			break;
		// Applies the same next-mission unlock as the restart-after-win case, then quits instead
		// of restarting.
		case "win_01_btn02":
			if(Time.realtimeSinceStartup - lastTime > 2f){
				lastTime = Time.realtimeSinceStartup;
				PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
				MissionInfo cmi = param.missionInfo;
				MissionInfo nmi = ShooterData.Instance.GetNextMissionInfo(param.missionInfo.ID);
				if(nmi != null){
					if(cmi.mission_group == nmi.mission_group || nmi.star_limit <= ShooterData.Instance.GetMissionStarCount()){
						if(nmi.is_locked){
							nmi.is_locked = false;
							ShooterData.Instance.Update(nmi);
						}
					} 
				}
				Submit(new UIQuitMission());
			}
			break;
		case "levelup_01_btn01":
			BackState();
			Singleton<TaskManager>.Instance.Submit(new RateCheckTask());
			break;
		case "pause_01_add01":
			// The control setting steps by 0.1 and is clamped to the range 0 to 1, so 0.95 becomes
			// 1. The progress bar is set to match.
			GameContext.Instance.setting_controll = Mathf.Min(1f, GameContext.Instance.setting_controll + 0.1f);
			GameObjectPool.Instance.FindComponent<UIProgressBar>("pause_01_progress01").value = GameContext.Instance.setting_controll;
			break;
		case "pause_01_add02":
			GameContext.Instance.setting_controll = Mathf.Max(0f, GameContext.Instance.setting_controll - 0.1f);
			GameObjectPool.Instance.FindComponent<UIProgressBar>("pause_01_progress01").value = GameContext.Instance.setting_controll;
			break;
		}
		return result;
	}
	
	/// <summary>
	/// The fire button submits a task on both press and release, passing the pressed flag; every
	/// other button acts only on press.
	/// </summary>
	public virtual void OnPressed(GameObject go, bool pressed){
		switch(go.name){
		case "war_01_fire_01":
			Singleton<TaskManager>.Instance.Submit(new PlayerAttackTask(pressed));
			break;
		case "war_01_btn52":
		case "war_01_btn52box":
			if(pressed){
				Submit(new PlayerGoLeftTask());
			}
			break;
		case "war_01_btn51":
		case "war_01_btn51box":
			if(pressed){
				Submit(new PlayerGoRightTask());
			}
			break;
		case "war_01_crouch_01":
			if(pressed){
				Submit(new PlayerCrouchTask());
			}
			break;
		case "war_01_shield_01":
			if(pressed){
				Submit(new PlayerShieldTask());
			}
			break;
		case "war_01_gun2D_01":
		case "war_01_gun2D_02":
		case "war_01_change_01":
			if(pressed){
				Submit(new PlayerChangeTask());
			}
			break;
		case "war_01_reload_01":
			if(pressed){
				Submit(new PlayerReloadTask());
			}
		break;
		}
	}
}
