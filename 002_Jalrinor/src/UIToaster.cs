/*
 * Scene singleton that shows a short message. Toast sets the label and restarts both the fade and
 * the anchor slide from the beginning, so a new toast replaces one in progress. ToastDelay waits
 * the given seconds in a coroutine first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

public class UIToaster : SingletonScript<UIToaster> 
{
	public UILabel toastLabel;
	public UISprite toastBg;
	public TweenAlpha toastAlpha;
	public TweenAnchor toastAnchor;
	
	public override void Awake ()
	{
		base.Awake();
	}
	
	public void Toast(string content)
	{
		toastLabel.text = content;
		
		toastAlpha.ResetToBeginning();
		toastAlpha.enabled = true;
		
		toastAnchor.ResetToBeginning();
		toastAnchor.enabled = true;
	}
	
	public void ToastDelay(string content, float delay)
	{
		StartCoroutine(ToastDelayC(content, delay));
	}
	
	/// <summary>
	/// Runs as a coroutine on this object, so deactivating it before the delay ends drops the
	/// toast.
	/// </summary>
	public IEnumerator ToastDelayC(string content, float delay)
	{
		yield return new WaitForSeconds(delay);
		Toast(content);
	}
}
