/*
 * Copies a mission's name, description and machine-gun and sniper power into four labels; a null
 * mission leaves all four labels unchanged.
 */
using UnityEngine;
using Jalrinor.Excel;

public class MissionReadyAdapter : MonoBehaviour
{
	public UILabel name;
	
	public UILabel description;
	
	public UILabel machinegunPower;
	
	public UILabel sniperPower;
	
	public void Reset(MissionInfo missionInfo){
		if(missionInfo != null){
			name.text = missionInfo.name;
			description.text = missionInfo.mission_info;
			machinegunPower.text = missionInfo.machine_gun_power.ToString();
			sniperPower.text = missionInfo.sniper_power.ToString();
		}
	}
}
