/*
 * Lose-guide dialog that scales in and keeps the feature view shown. Usurp stores its messages in
 * msgs and passes a matching TipsDialog.Message to the TipsDialog on LoseGuide1Dialog before the
 * base show. Suppress replays those stored messages instead of its own, so the dialog shows the
 * same content when it returns.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class LoseGuide1State : AbsShooterDialogCoroutineUIState
{
	/// <summary>
	/// Set only in Usurp, so Suppress depends on Usurp having run first.
	/// </summary>
	private object[] msgs;
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}

	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		msgs = messages;
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(message=>{
			GameObjectPool.Instance.FindComponent<TipsDialog>("LoseGuide1Dialog").Show(message);
		});
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{	
		ShooterMessageHelper.OnType(msgs).Case<TipsDialog.Message>(message=>{
			GameObjectPool.Instance.FindComponent<TipsDialog>("LoseGuide1Dialog").Show(message);
		});

		// The stored messages, not the new ones, also go to base.Suppress.
		IEnumerator coroutine = base.Suppress(state,msgs);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "loseguide1_dialogpanel";
	}
	public override string Key()
	{
		return "STATE_LOSE_GUIDE1";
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
