/*
 * Drives a background animation. Start sets the tween durations and styles, links the progress
 * tween's finish to BgTweenAlpha and the alpha tween's finish to BgTweenProgress, and then starts
 * the first cycle.
 */
using UnityEngine;

public class UIBgController : MonoBehaviour
{
	public TweenProgress bgTweenProgress;

	public TweenAnchor bgTweenAnchor;

	public TweenAlpha bgTweenAlpha;

	void Start ()
	{
		bgTweenProgress.duration = 7;
		bgTweenAnchor.duration = 7.7f;
		bgTweenAlpha.duration = 1;
		bgTweenAlpha.from = 1;
		bgTweenAlpha.to = 0;
		bgTweenAnchor.style = UITweener.Style.Loop;

		EventDelegate.Add (bgTweenProgress.onFinished, delegate ()
				{
					BgTweenAlpha ();
				});
		EventDelegate.Add (bgTweenAlpha.onFinished, delegate ()
				{
					BgTweenProgress ();
				});
		BgTweenProgress ();
	}

	/// <summary>
	/// Restores full opacity on the progress widget and restarts the looping anchor tween from its
	/// start.
	/// </summary>
	void BgTweenProgress ()
	{
		bgTweenProgress.GetComponent<UIWidget> ().alpha = 1;
		bgTweenAnchor.ResetToBeginning ();
		bgTweenAnchor.enabled = true;
	}

	void BgTweenAlpha ()
	{
	}
}
