/*
 * PvP panel on pvppanel with nothing to reset. Its previous state falls back to STATE_MAIN when
 * unset, or when it is STATE_PVP, STATE_PVP_REWARDED, STATE_NET, STATE_LOADING or
 * STATE_LOADING_MISSION. So backing out goes to the main menu instead of these.
 */
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;

public class PvpState : AbsShooterMainCoroutineUIState
{
	
	public override void Reset(AbsUIState fromState, params object[] messages)
	{
	}
	
	public override string Key()
	{
		return "STATE_PVP";
	}
	
	public override string GoName()
	{
		return "pvppanel";
	}
	
	public override AbsUIState LastState
	{
		get
		{
			if (null == base.LastState || base.LastState.Key() == "STATE_PVP" || base.LastState.Key() == "STATE_PVP_REWARDED" || base.LastState.Key() == "STATE_NET" || base.LastState.Key() == "STATE_LOADING" || base.LastState.Key() == "STATE_LOADING_MISSION")
			{
				return SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
			}
			return base.LastState;
		}
	}
}
