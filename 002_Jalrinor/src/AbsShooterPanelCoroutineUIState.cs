/*
 * Moves full-screen panels in and out. When ShooterUIManager.IS_WITH_ANIMATION is set and the
 * device level is high, it slides them horizontally. Otherwise it hides the swap behind a fade of
 * the shared "black" sprite. Every transition whose other state is a dialog does nothing, so the
 * panel stays as it is under a popup. Subclasses refresh their content in Reset, which the show
 * paths call after activating the panel. LastState passes over dialog and NetState entries, so the
 * previous state it reports is not one of those.
 */
using System.Collections;
using Jalrinor.UI;
using UnityEngine;
using Jalrinor.Cs;

public abstract class AbsShooterPanelCoroutineUIState : AbsShooterCoroutineUIState
{
	/// <summary>
	/// Called once on each show path, after the panel has been activated, with the transition's
	/// state and messages.
	/// </summary>
	public abstract void Reset(AbsUIState fromState, params object[] messages);
	public abstract string GoName();
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		// When the other state is a dialog, the panel is left untouched and the coroutine ends at
		// once.
		if(state is AbsShooterDialogCoroutineUIState)
		{
			yield break;
		}
		
		if(ShooterUIManager.IS_WITH_ANIMATION && SysInfoManager.IsSysLevelHigh)
		{
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state,messages);
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			// Enters from the right, moving the anchor from x 1.5 to the centre, 0.5, in 0.3 s.
			UIHelper.Begin(taCenter,new Vector2(1.5f,0.5f), new Vector2(0.5f,0.5f),0.3f);
			yield return new WaitForSeconds(0.3f);
		}else{
			// Fade path: black fades to opaque in 0.15 s, the panel is swapped in while hidden,
			// then black fades out in 0.15 s, 0.3 s in total like the slide.
			UISprite black = GameObjectPool.Instance.FindComponent<UISprite>("black");
			black.gameObject.SetActiveRecursively(true);
			black.enabled = true;
			UIHelper.Begin(black.GetComponent<TweenAlpha>(),0f,1f,0.15f);
			yield return new WaitForSeconds(0.15f);
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			// Centred before activation so the panel appears in the middle without a tween.
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state,messages);
			UIHelper.Begin(black.GetComponent<TweenAlpha>(),1f,0f,0.15f);
			yield return new WaitForSeconds(0.15f);
			// The black sprite is deactivated only after it is fully transparent.
			black.gameObject.SetActiveRecursively(false);
		}
	}
	public override IEnumerator Usurped(AbsUIState state, params object[] messages)
	{
		if(state is AbsShooterDialogCoroutineUIState)
		{
			yield break;
		}
		
		// If the pooled object is missing, the exit is skipped and the coroutine just yields one
		// frame.
		if(GameObjectPool.Instance.Find(GoName()) != null)
		{
			if(ShooterUIManager.IS_WITH_ANIMATION && SysInfoManager.IsSysLevelHigh)
			{
				TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
				// Leaves to the left, from x 0.5 to -0.5, opposite to Usurp's entry from the
				// right.
				UIHelper.Begin(taCenter,new Vector2(0.5f,0.5f), new Vector2(-0.5f,0.5f),0.3f);
				yield return new WaitForSeconds(0.3f);
				GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
			}else{
				// The 0.15 s wait matches one fade half of the show path before the panel is
				// deactivated.
				yield return new WaitForSeconds(0.15f);
				GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
			}
		}else{
			yield return null;
		}
	}
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		if(state is AbsShooterDialogCoroutineUIState)
		{
			yield break;
		}
		
		if(ShooterUIManager.IS_WITH_ANIMATION && SysInfoManager.IsSysLevelHigh)
		{
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state,messages);
			TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
			// Opposite direction to Usurp: enters from the left, from x -0.5 to 0.5.
			UIHelper.Begin(taCenter,new Vector2(-0.5f,0.5f), new Vector2(0.5f,0.5f),0.3f);
			yield return new WaitForSeconds(0.3f);
		}else{
			UISprite black = GameObjectPool.Instance.FindComponent<UISprite>("black");
			black.enabled = true;
			black.gameObject.SetActiveRecursively(true);
			UIHelper.Begin(black.GetComponent<TweenAlpha>(),0f,1f,0.15f);
			yield return new WaitForSeconds(0.15f);
			UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
			anchor.relativeOffset = new Vector2(0.5f,0.5f);
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state,messages);
			UIHelper.Begin(black.GetComponent<TweenAlpha>(),1f,0f,0.15f);
			yield return new WaitForSeconds(0.15f);
			black.gameObject.SetActiveRecursively(false);
		}
	}
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
	{
		if(state is AbsShooterDialogCoroutineUIState)
		{
			yield break;
		}
		
		if(GameObjectPool.Instance.Find(GoName()) != null)
		{
			if(ShooterUIManager.IS_WITH_ANIMATION && SysInfoManager.IsSysLevelHigh)
			{
				TweenAnchor taCenter = GameObjectPool.Instance.FindComponent<TweenAnchor>(GoName());
				// Leaves to the right, from x 0.5 to 1.5, the mirror of Usurped.
				UIHelper.Begin(taCenter,new Vector2(0.5f,0.5f), new Vector2(1.5f,0.5f),0.3f);
				yield return new WaitForSeconds(0.3f);
				GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
			}else{
				yield return new WaitForSeconds(0.15f);
				GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(false);
			}
		}else{
			yield return null;
		}
	}
	
	public override AbsUIState LastState
	{
		get
		{
			// A stored dialog or NetState is passed over by returning that state's own LastState.
			if (lastState != null)
			{
				if (lastState is AbsShooterDialogCoroutineUIState || lastState is NetState)
				{
					return lastState.LastState;
				}
			}
			return base.LastState;
		}
		set
		{
			// A dialog given as the previous state is replaced by the dialog's own LastState
			// before it is stored.
			if (value != null && value is AbsShooterDialogCoroutineUIState)
			{
				lastState = value.LastState;
			}else{
				lastState = value;
			}
		}
	}
}
