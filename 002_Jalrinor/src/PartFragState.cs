/*
 * Dialog on missiondialogpanel that snaps in with no feature view, then resets the PartFragAdapter
 * on _UI once the base show has finished. Its Suppressed skips the base exit and only deactivates
 * the panel, then yields one frame.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class PartFragState : AbsShooterDialogCoroutineUIState
{
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		// Placed after the base loop so the adapter is reset with the panel already active.
		GameObjectPool.Instance.FindComponent<PartFragAdapter>("_UI").Reset();
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("missiondialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName()
	{
		return "missiondialogpanel";
	}
	public override string Key()
	{
		return "STATE_PARTFRAG";
	}
	public override bool IsAvailable
	{
		get
		{
			return true;
		}
		set
		{
			base.IsAvailable = value;
		}
	}
}
