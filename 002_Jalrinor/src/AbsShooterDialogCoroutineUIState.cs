/*
 * Shows and hides a pooled dialog panel, found by the name GoName returns, as a coroutine UI
 * state. Usurp and Suppress both bring the panel in, and Usurped and Suppressed both take it out.
 * Each picks one of three styles from GetShowType: an anchor slide from above, a scale-up from
 * 0.3, or an instant snap to centre, each with a pop sound. After showing, the feature view is
 * shown at Platform.LAND_BOTTOM when the other state is not a dialog and IsShowFeatureView is
 * true, and hidden whenever IsShowFeatureView is false. Hiding the dialog hides the feature view
 * again under the same non-dialog check.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;

public abstract class AbsShooterDialogCoroutineUIState : AbsShooterCoroutineUIState
{
	/// <summary>
	/// Selects the enter and exit animation; subclasses choose one by overriding GetShowType.
	/// </summary>
	public enum ShowType
	{
		UpDown,Scale,Immediately
	}
	
	/// <summary>
	/// Name of the pooled GameObject holding the panel; every lookup of the panel in this class
	/// goes through it.
	/// </summary>
	public abstract string GoName();
	
	/// <summary>
	/// UpDown unless a subclass overrides it.
	/// </summary>
	public virtual ShowType GetShowType()
	{
		return ShowType.UpDown;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		// Activated before the switch so the tweens below act on a live object.
		GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
		switch(GetShowType())
		{
		case ShowType.UpDown:
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			// Moves the anchor from y 1.5 to the centre, 0.5, in 0.3 s, so the panel drops in from
			// above.
			UIHelper.Begin(taCenter,new Vector2(0.5f,1.5f), new Vector2(0.5f,0.5f),0.3f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			// Waits out the tween so the caller's coroutine does not go on until the panel is in
			// place.
			yield return new WaitForSeconds(0.3f);
			break;
		case ShowType.Scale:
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			// Centred before the tween so the panel grows in the middle rather than at whatever
			// offset it last had.
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			TweenScale tsCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
			// Scales x and y from 0.3 to 1 in 0.1 s; z stays 1.
			UIHelper.Begin(tsCenter,new Vector3(0.3f,0.3f,1f), new Vector3(1f,1f,1f),0.1f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			yield return new WaitForSeconds(0.1f);
			break;
		case ShowType.Immediately:
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			// No tween here: the anchor is simply set to centre.
			GameObjectPool.Instance.FindComponent<UIAnchor>(GoName()).relativeOffset = new Vector2(0.5f,0.5f);
			break;
		}
		// A switch from one dialog to another leaves the feature view as it was; only a switch
		// from a non-dialog state shows it.
		if( ! (state is AbsShooterDialogCoroutineUIState) && IsShowFeatureView())
		{
			Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
		}
		
		// Runs whatever the other state is, so a dialog with IsShowFeatureView false hides the
		// feature view even when opened from another dialog.
		if( ! IsShowFeatureView())
		{
			Platform.HideFeatureview();
		}
	}
	/// <summary>
	/// Mirror of Usurp: UpDown slides from y 0.5 up to 1.5 and Scale shrinks from 1 to 0.3, each
	/// waiting for its tween. Immediately has no animation, so the panel is deactivated right after
	/// the pop-out sound.
	/// </summary>
	public override IEnumerator Usurped(AbsUIState state, params object[] messages)
	{
		switch(GetShowType())
		{
		case ShowType.UpDown:
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			UIHelper.Begin(taCenter, new Vector2(0.5f,0.5f),new Vector2(0.5f,1.5f),0.3f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			yield return new WaitForSeconds(0.3f);
			break;
		case ShowType.Scale:
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			TweenScale tsCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
			UIHelper.Begin(tsCenter,new Vector3(1f,1f,1f), new Vector3(0.3f,0.3f,1f),0.1f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			yield return new WaitForSeconds(0.1f);
			break;
		case ShowType.Immediately:
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			break;
		}
		// Deactivation comes after the yield, so the panel stays visible for the whole exit tween.
		GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
		
		// Hides the feature view only when the other state is not a dialog, so a dialog-to-dialog
		// switch keeps it.
		if( ! (state is AbsShooterDialogCoroutineUIState) && IsShowFeatureView())
		{
			Platform.HideFeatureview();
		}
	}
	/// <summary>
	/// Same entry sequence as Usurp.
	/// </summary>
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
		switch(GetShowType())
		{
		case ShowType.UpDown:
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			UIHelper.Begin(taCenter,new Vector2(0.5f,1.5f), new Vector2(0.5f,0.5f),0.3f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			yield return new WaitForSeconds(0.3f);
			break;
		case ShowType.Scale:
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			TweenScale tsCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
			UIHelper.Begin(tsCenter,new Vector3(0.3f,0.3f,1f), new Vector3(1f,1f,1f),0.1f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			yield return new WaitForSeconds(0.1f);
			break;
		case ShowType.Immediately:
			GameObjectPool.Instance.FindComponent<UIAnchor>(GoName()).relativeOffset = new Vector2(0.5f,0.5f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin");
			break;
		}
		if( ! (state is AbsShooterDialogCoroutineUIState) && IsShowFeatureView())
		{
			Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
		}
		
		if( ! IsShowFeatureView())
		{
			Platform.HideFeatureview();
		}
	}
	/// <summary>
	/// Same exit sequence as Usurped.
	/// </summary>
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		switch(GetShowType())
		{
		case ShowType.UpDown:
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			UIHelper.Begin(taCenter,new Vector2(0.5f,0.5f),new Vector2(0.5f,1.5f),0.3f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			yield return new WaitForSeconds(0.3f);
			break;
		case ShowType.Scale:
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			TweenScale tsCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
			UIHelper.Begin(tsCenter,new Vector3(1f,1f,1f), new Vector3(0.3f,0.3f,1f),0.1f);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			yield return new WaitForSeconds(0.1f);
			break;
		case ShowType.Immediately:
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popout");
			break;
		}
		GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
		if( ! (state is AbsShooterDialogCoroutineUIState) && IsShowFeatureView())
		{
			Platform.HideFeatureview();
		}
	}
	/// <summary>
	/// The setter writes the field with the value as given; the getter is the base one.
	/// </summary>
	public override AbsUIState LastState
	{
		get
		{
			return base.LastState;
		}
		set
		{
			lastState = value;
		}
	}
	
	/// <summary>
	/// Whether this dialog wants the feature view while open; it is read on every show and hide.
	/// </summary>
	public abstract bool IsShowFeatureView();
}
