/*
 * Rating dialog on rate_dialogpanel, using the default UpDown slide and no feature view. Usurp
 * passes a matching TipsDialog.Message to the TipsDialog on RateDialog before running the base
 * show.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class RateState : AbsShooterDialogCoroutineUIState
{
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(message=>{
			GameObjectPool.Instance.FindComponent<TipsDialog>("RateDialog").Show(message);
		});
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	/// <summary>
	/// Skips the base exit animation and sound; it only deactivates the panel and yields one frame.
	/// </summary>
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("rate_dialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName()
	{
		return "rate_dialogpanel";
	}
	public override string Key()
	{
		return "STATE_RATE";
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
