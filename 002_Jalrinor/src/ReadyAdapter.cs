/*
 * Fills the pre-battle screen from the PlayingSceneParam stored under "ShooterPlaying": mission
 * name, description, required weapon powers, energy cost, type icon, drop icons and three task
 * targets with star states. PVP missions swap the normal panel for one showing the enemy's name,
 * weapons, power and rewards. The player's two weapons are matched to the machine gun and sniper
 * slots by the first weapon's type, and CheckPower picks each slot's background from how its power
 * compares with the mission's requirement.
 */
using Jalrinor.Scenes;
using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Excel;
using System;

public class ReadyAdapter : MonoBehaviour
{
    public UILabel missionName;
    public UILabel missionDescription;
    public UILabel machineGunPower;
    public UILabel sniperPower;
    public UILabel energyCost;

    /// <summary>
    /// Each power slot has three backgrounds, of which CheckPower enables exactly one: normal, pass
    /// or red.
    /// </summary>
    public UISprite machineGunPowerBg;
    public UISprite sniperPowerBg;

    public UISprite machineGunPowerPassBg;
    public UISprite sniperPowerPassBg;

    public UISprite machineGunPowerRedBg;
    public UISprite sniperPowerRedBg;

    public UISprite missionTypeBg;

    public UISprite drop1;
    public UISprite drop2;
    public UISprite drop3;

    public UILabel targetLabel1;
    public UILabel targetLabel2;
    public UILabel targetLabel3;

    public UISprite targetIcon1;
    public UISprite targetIcon2;
    public UISprite targetIcon3;
	
	public GameObject readyNormal;
	public GameObject readyPvp;
	
	public UILabel enemyName;
	public UISprite enemyWeapon1;
	public UISprite enemyWeapon2;
    public UILabel enemyPower;
	public UISprite enemyRewardIcon1;
	public UILabel enemyRewardLabel1;
	public UISprite enemyRewardIcon2;
	public UILabel enemyRewardLabel2;
	public UISprite enemyRewardIcon3;
	public UILabel enemyRewardLabel3;

	public void Reset()
    {
        // Everything below is read from this param; missionInfo is used for every mission,
        // enemyInfo only for PVP.
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        missionName.text = param.missionInfo.name;
        missionDescription.text = param.missionInfo.mission_info;
        machineGunPower.text = param.missionInfo.machine_gun_power.ToString();
        sniperPower.text = param.missionInfo.sniper_power.ToString();

        // A free-energy flag in the game context shows the cost as 0 without changing the
        // mission's energy_cost.
        if (Singleton<GameContext>.Instance.tmp_energy_free)
        {
            energyCost.text = "0";
        }
        else
        {
            energyCost.text = param.missionInfo.energy_cost.ToString();
        }
        
        // BOSS and PVP share one icon; a type outside these cases leaves the previous icon in
        // place.
        switch (param.missionInfo.type)
        {
            case (int)MissionType.ARCADE:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_01", true);
                break;
            case (int)MissionType.DEFENSE:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_06", true);
                break;
            case (int)MissionType.ENDLESS:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_05", true);
                break;
            case (int)MissionType.TIMING:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_02", true);
                break;
            case (int)MissionType.SURVIVAL:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_03", true);
                break;
            case (int)MissionType.BOSS:
            case (int)MissionType.PVP:
                NGUIRes.SetIcon(missionTypeBg, "UI/All0.lvstyle_04", true);
                break;
            default:
                break;
        }
		
		// Only one of the two panels is active at a time.
		if(param.missionInfo.type == (int)MissionType.PVP)
		{
			readyNormal.SetActiveRecursively(false);
			readyPvp.SetActiveRecursively(true);
			
			WeaponInfo w1 = ShooterData.Instance.GetWeaponInfo(param.enemyInfo.Weapon1);
			WeaponInfo w2 = ShooterData.Instance.GetWeaponInfo(param.enemyInfo.Weapon2);
			NGUIRes.SetText(this.enemyName, param.enemyInfo.Name);
            // A missing second enemy weapon counts as 0 power and passes null as its icon name.
            NGUIRes.SetText(this.enemyPower, string.Format("Power: {0}", w1.power + (w2 == null ? 0 : w2.power)));
			NGUIRes.SetIcon(this.enemyWeapon1, w1.icon_id, true);
			NGUIRes.SetIcon(this.enemyWeapon2, w2 == null ? null : w2.icon_id, true);
			// Any exception while filling the three reward slots is caught and ignored, so slots
			// after the failing one keep whatever they showed before.
			try{
				if(param.enemyInfo.Rewards != null)
				{
					NGUIRes.SetIcon(this.enemyRewardIcon1, param.enemyInfo.Rewards.GetReward(0).ItemIcon, true);
					NGUIRes.SetText(this.enemyRewardLabel1, param.enemyInfo.Rewards.GetReward(0).ItemCount.ToString());
					NGUIRes.SetIcon(this.enemyRewardIcon2, param.enemyInfo.Rewards.GetReward(1).ItemIcon, true);
					NGUIRes.SetText(this.enemyRewardLabel2, param.enemyInfo.Rewards.GetReward(1).ItemCount.ToString());
					NGUIRes.SetIcon(this.enemyRewardIcon3, param.enemyInfo.Rewards.GetReward(2).ItemIcon, true);
					NGUIRes.SetText(this.enemyRewardLabel3, param.enemyInfo.Rewards.GetReward(2).ItemCount.ToString());
				}
			}catch(Exception)
			{
			}
		}else
		{
			readyNormal.SetActiveRecursively(true);
			readyPvp.SetActiveRecursively(false);
		}
		
		WeaponInfo weaponInfo1 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
		WeaponInfo weaponInfo2 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon2);
        NGUIClick machineGun = machineGunPowerBg.GetComponent<NGUIClick>();
        NGUIClick sniper = sniperPowerBg.GetComponent<NGUIClick>();
		
		NGUIClick machineGunRed = machineGunPowerRedBg.GetComponent<NGUIClick>();
        NGUIClick sniperRed = sniperPowerRedBg.GetComponent<NGUIClick>();
		
        // If the first weapon is a machine gun it goes to the machine gun slot and the second to
        // the sniper slot; otherwise the two swap. The same weapon is attached to both the normal
        // and red background clicks of its slot.
        if (weaponInfo1.type == (int)WeaponType.MachineGun)
        {
            CheckPower(param.missionInfo.machine_gun_power, weaponInfo1, machineGunPowerBg, machineGunPowerPassBg, machineGunPowerRedBg);
            CheckPower(param.missionInfo.sniper_power, weaponInfo2, sniperPowerBg, sniperPowerPassBg, sniperPowerRedBg);
            machineGun.obj = weaponInfo1;
            sniper.obj = weaponInfo2;
			machineGunRed.obj = weaponInfo1;
            sniperRed.obj = weaponInfo2;
        }
        else
        {
            CheckPower(param.missionInfo.machine_gun_power, weaponInfo2, machineGunPowerBg, machineGunPowerPassBg, machineGunPowerRedBg);
            CheckPower(param.missionInfo.sniper_power, weaponInfo1, sniperPowerBg, sniperPowerPassBg, sniperPowerRedBg);
            sniper.obj = weaponInfo1;
            machineGun.obj = weaponInfo2;
			machineGunRed.obj = weaponInfo2;
            sniperRed.obj = weaponInfo1;
        }
		
		
		// A drop icon is set only when the mission names an item; an empty or null id leaves that
		// sprite unchanged.
		if(!string.IsNullOrEmpty(param.missionInfo.drop_item1))
		{
			NGUIRes.SetIcon(drop1, ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item1).icon, true);
		}
		
		if(!string.IsNullOrEmpty(param.missionInfo.drop_item2))
		{
			NGUIRes.SetIcon(drop2, ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item2).icon, true);
		}
		
		if(!string.IsNullOrEmpty(param.missionInfo.drop_item3))
		{
			NGUIRes.SetIcon(drop3, ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item3).icon, true);
		}

        // When taskInfos is present, its first three entries are read as targets; each star is
        // filled for a completed task and shows a frame otherwise.
        if (param.missionInfo.taskInfos != null)
        {
            targetLabel1.text = param.missionInfo.taskInfos[0].name;
            targetLabel2.text = param.missionInfo.taskInfos[1].name;
            targetLabel3.text = param.missionInfo.taskInfos[2].name;
           
            if (param.missionInfo.isTask1Complete)
            {
                NGUIRes.SetIcon(targetIcon1, "UI/All0.star_01", true);
            }
            else
            {
                NGUIRes.SetIcon(targetIcon1, "UI/All0.starframe_01", true);
            }

            if (param.missionInfo.isTask2Complete)
            {
                NGUIRes.SetIcon(targetIcon2, "UI/All0.star_01", true);
            }
            else
            {
                NGUIRes.SetIcon(targetIcon2, "UI/All0.starframe_01", true);
            }

            if (param.missionInfo.isTask3Complete)
            {
                NGUIRes.SetIcon(targetIcon3, "UI/All0.star_01", true);
            }
            else
            {
                NGUIRes.SetIcon(targetIcon3, "UI/All0.starframe_01", true);
            }
        }
    }

    /// <summary>
    /// Picks one of the three backgrounds for a weapon slot. Power at or above the requirement
    /// enables passBg; at least 70% of it enables bg; anything lower enables redBg. Example: with a
    /// requirement of 100, power 100 passes, 80 shows bg and 60 shows red.
    /// </summary>
    void CheckPower(int power, WeaponInfo weaponInfo, UISprite bg, UISprite passBg, UISprite redBg)
    {
        if (weaponInfo.power >= power)
        {
            bg.enabled = false;
            passBg.enabled = true;
            redBg.enabled = false;
        }
        else if (weaponInfo.power >= power * 0.7f)
        {
            bg.enabled = true;
            passBg.enabled = false;
            redBg.enabled = false;
        }
        else
        {
            bg.enabled = false;
            passBg.enabled = false;
            redBg.enabled = true;
        }
    }
}
