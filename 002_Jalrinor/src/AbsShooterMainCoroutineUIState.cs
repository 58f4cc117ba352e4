/*
 * Sends a main-type panel back to STATE_MAIN when its previous state is missing or is
 * STATE_LOADING or STATE_LOADING_MISSION, unless the panel is STATE_MAIN itself.
 */
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;

public abstract class AbsShooterMainCoroutineUIState : AbsShooterPanelCoroutineUIState
{
	public override AbsUIState LastState
	{
		get
		{
			if (null == base.LastState || base.LastState.Key() == "STATE_LOADING" || base.LastState.Key() == "STATE_LOADING_MISSION")
			{
				// This guard stops STATE_MAIN from naming itself as its own previous state.
				if (Key() != "STATE_MAIN")
				{
					return SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
				}
			}
			return base.LastState;
		}
	}
}
