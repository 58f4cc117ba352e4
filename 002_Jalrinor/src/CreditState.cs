/*
 * Credits dialog on credit_dialogpanel, using the default UpDown slide and no feature view. Its
 * Suppressed skips the base exit animation and sound, deactivates the panel and yields one frame.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;




public class CreditState : AbsShooterDialogCoroutineUIState
{
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		// Steps through the base coroutine and re-yields each value, so the caller waits exactly
		// as long as the base animation.
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("credit_dialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName()
	{
		return "credit_dialogpanel";
	}
	public override string Key()
	{
		return "STATE_CREDIT";
	}
	/// <summary>
	/// Always reads true; the setter still forwards to the base.
	/// </summary>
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
