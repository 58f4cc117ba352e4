/*
 * Static helpers that configure and start an NGUI tween in one call, with overloads for
 * TweenAnchor, TweenAlpha and TweenScale.
 */
using System;
using UnityEngine;

public class UIHelper
{
	/// <summary>
	/// Sets the range, duration and style, then rewinds the tween. A given onFinished is added as a
	/// one-shot delegate (the true argument), so it runs on the next finish and is then removed.
	/// Enabling comes last.
	/// </summary>
	public static void Begin (TweenAnchor tween, Vector2 from, Vector2 to, float duration, UITweener.Style style = UITweener.Style.Once, Action onFinished = null)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.style = style;
		// Rewinding makes each call play from the from value, even if the tween has run before.
		tween.ResetToBeginning ();
		if (onFinished != null) {
			EventDelegate.Add (tween.onFinished, delegate ()
				{
					onFinished ();
				}, true);
		}
		tween.enabled = true;
	}

	public static void Begin (TweenAlpha tween, float from, float to, float duration, UITweener.Style style = UITweener.Style.Once, Action onFinished = null)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.style = style;
		tween.ResetToBeginning ();
		if (onFinished != null) {
			EventDelegate.Add (tween.onFinished, delegate ()
				{
					onFinished ();
				}, true);
		}
		tween.enabled = true;
	}

	public static void Begin (TweenScale tween, Vector3 from, Vector3 to, float duration, UITweener.Style style = UITweener.Style.Once, Action onFinished = null)
	{
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.style = style;
		tween.ResetToBeginning ();
		if (onFinished != null) {
			EventDelegate.Add (tween.onFinished, delegate ()
				{
					onFinished ();
				}, true);
		}
		tween.enabled = true;
	}
}
