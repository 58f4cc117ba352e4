/*
 * Chooses and queues the in-mission tutorial for the current shooter mission. Start reads the
 * mission from the "ShooterPlaying" scene parameter. It calls StartTutorial only when tutorials
 * are enabled overall and that mission's own completion flag in GameContext is still false. Init,
 * an override from AbsTutorialManager, reads the same mission and adds that mission's ordered
 * sequence of step objects through Add. The static sInstance exposes the live manager from Awake
 * until OnDestroy.
 */
using UnityEngine;
using Jalrinor.Tutorials;
using Jalrinor.Tasks;
using Jalrinor.Excel;
using Jalrinor.Cs;
using Jalrinor.UI;
using Jalrinor.Shooter.Skills;
using Jalrinor.Shooter.Messages;

public partial class PlayingTutorialManager : AbsTutorialManager {

	/// <summary>
	/// Set to the scene's manager in Awake and cleared in OnDestroy, so it is null once the object
	/// has been destroyed.
	/// </summary>
	public static PlayingTutorialManager sInstance;
	
   public PlayingTutorialManager()
	{
	}
	
	void Awake () {
		sInstance = this;
	}
	
	void OnDestroy()
	{
		sInstance = null;
	}

	
	/// <summary>
	/// Each check pairs one mission ID with the GameContext flag that the last step of that mission
	/// sets to true, so a finished tutorial is not started again. A mission ID outside these six
	/// starts nothing, and the outer tutorials_all check switches all six off together.
	/// </summary>
	void Start ()
	{
		PlayingSceneParam sceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        MissionInfo missionInfo = sceneParam.missionInfo;
		
		if (GameContext.Instance.tutorials_all)
		{
			if (missionInfo.ID == "MissionInfo_01" && !GameContext.Instance.tutorials_playing)
			{
				StartTutorial();
			}
			if (missionInfo.ID == "MissionInfo_07" && !GameContext.Instance.tutorials_playing_sniper)
			{
				StartTutorial();
			}
			// The oil drum tutorial also requires SysInfoManager.IsSysLevelHigh. When that is
			// false the tutorial is not started on this run and tutorials_playing_oildrum stays
			// false.
			if (missionInfo.ID == "MissionInfo_02" && !GameContext.Instance.tutorials_playing_oildrum && SysInfoManager.IsSysLevelHigh)
			{
				StartTutorial();
			}
			if (missionInfo.ID == "MissionInfo_03" && !GameContext.Instance.tutorials_playing_gatling)
			{
				StartTutorial();
			}
			if (missionInfo.ID == "MissionInfo_21" && !GameContext.Instance.tutorials_playing_hostage)
			{
				StartTutorial();
			}
            if (missionInfo.ID == "MissionInfo_41" && !GameContext.Instance.tutorials_playing_tnt)
            {
                StartTutorial();
            }
        }
	}
	
	/// <summary>
	/// Reads the same scene parameter as Start and adds steps with one Add call each, in the listed
	/// order; for MissionInfo_01 that is fourteen steps, from WaitStart to NormalEnd. The else-if
	/// chain queues at most one mission's steps, and an unknown ID queues none.
	/// </summary>
	override public void Init()
	{
        PlayingSceneParam sceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        MissionInfo missionInfo = sceneParam.missionInfo;
		
		//tutorials
		if (missionInfo.ID == "MissionInfo_01")
		{
			Add(new WaitStart());
			Add(new NormalDrag());
			Add(new NormalStandUp());
			Add(new NormalFire());
			
			Add(new NormalCrouch());
			Add(new NormalReload());
			Add(new NormalSkill());
			
			Add(new NormalMove());
			Add(new NormalChangeWeapon());
			
			Add(new NormalSniperDrag());
			Add(new NormalSniperAim());
			Add(new NormalSniperFire());
			Add(new NormalSniperCrouch());
			
			Add(new NormalEnd());
		}
		else if (missionInfo.ID == "MissionInfo_07")
		{
			Add(new WaitStartSniper());
			Add(new SniperChangeWeapon());
			Add(new SniperFindWrong());
			Add(new SniperAimWrong());
			Add(new SniperCrouch());
			Add(new SniperFindRight());
			Add(new SniperAimRight());
			Add(new SniperFire());
		}
		else if (missionInfo.ID == "MissionInfo_02")
		{
			Add(new WaitStartOilDrum());
			Add(new OilDrum());
		}
		else if (missionInfo.ID == "MissionInfo_03")
		{
			Add(new GatlingDrag());
			Add(new GatlingFire());
			Add(new GatlingShield());
			Add(new GatlingDone());
		}
		else if (missionInfo.ID == "MissionInfo_21")
		{
			Add(new WaitStartHostage());
			Add(new HostageCamera());
		}
        else if (missionInfo.ID == "MissionInfo_41")
        {
            Add(new WaitStartTnt());
            Add(new TntCamera());
        }
	}
}
