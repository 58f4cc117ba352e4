/*
 * Marks the mission-loading step as the UI state STATE_LOADING_MISSION; entering and leaving it do
 * nothing.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Scenes;

public class LoadingMissionState : AbsShooterNormalUIState
{
    public string originalSceneName;
	
	public override void Usurp(AbsUIState state, params object[] messages)
	{
	}
	public override void Usurped(AbsUIState state, params object[] messages)
	{
	}
	
	public override string Key()
	{
		return "STATE_LOADING_MISSION";
	}
}
