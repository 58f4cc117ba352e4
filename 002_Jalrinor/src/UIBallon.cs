/*
 * Shows a short-lived balloon with an icon and text, placed relative to another anchor and slid by
 * a tween. Show starts ShowC, which activates the balloon and restarts both fade tweens. It then
 * copies the source anchor's container and side and slides from the source offset plus initOffset
 * by moveOffset over time seconds. Finally it hides the balloon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

public class UIBallon : SingletonScript<UIBallon>
{
	public GameObject go;

	public UISprite iconSprite;

	public UILabel contentLabel;

	public UIAnchor anchor;

	public TweenAnchor tweenAnchor;

	public void Show (UIAnchor origAnchor, string iconRes, string content, Vector2 moveOffset, Vector2 initOffset, float time = 2)
	{
		StartCoroutine (ShowC (origAnchor, iconRes, content, moveOffset, initOffset, time));
	}

	public IEnumerator ShowC (UIAnchor origAnchor, string iconRes, string content, Vector2 moveOffset, Vector2 initOffset, float time = 2)
	{
		NGUIRes.SetIcon (iconSprite, iconRes);
		NGUIRes.SetText (contentLabel, content);
		go.SetActiveRecursively (true);

		TweenAlpha ta1 = iconSprite.GetComponent<TweenAlpha> ();
		TweenAlpha ta2 = contentLabel.GetComponent<TweenAlpha> ();

		ta1.ResetToBeginning ();
		ta1.enabled = true;
		ta2.ResetToBeginning ();
		ta2.enabled = true;

		anchor.container = origAnchor.container;
		anchor.side = origAnchor.side;
		anchor.relativeOffset = origAnchor.relativeOffset + initOffset;

		tweenAnchor.from = origAnchor.relativeOffset + initOffset;
		// anchor.relativeOffset already includes initOffset. So orig (0.5,0.5), init (0,0.1) and
		// move (0,0.2) run the tween from (0.5,0.6) to (0.5,0.8).
		tweenAnchor.to = anchor.relativeOffset + moveOffset;
		tweenAnchor.duration = time;
		tweenAnchor.ResetToBeginning ();
		tweenAnchor.enabled = true;

		// Each coroutine hides the balloon after its own wait, so an earlier call can hide a
		// balloon shown by a later one.
		yield return new WaitForSeconds (time);

		go.SetActiveRecursively (false);
		tweenAnchor.enabled = false;
	}
}
