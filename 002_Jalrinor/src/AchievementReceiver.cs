/*
 * Pops up a notice for each AchievementInfo event: it sets the icon and name and plays tweenAnchor
 * from inFrom to inTo over inTime. After delay seconds, through Handler, the same tween is reused
 * to slide from outFrom to outTo over outTime. Registration in Awake is paired with removal in
 * OnDestroy.
 */
using UnityEngine;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Cs;

public class AchievementReceiver : MonoBehaviour
{
	public UISprite icon;
	public UILabel name;
	
	public TweenAnchor tweenAnchor;
	
	public Vector2 inFrom;
	public Vector2 inTo;
	
	public Vector2 outFrom;
	public Vector2 outTo;
	
	public float inTime = 1;
	public float outTime = 1;
	
	public float delay = 3f;
	
	// Use this for initialization
	void Awake ()
	{
		EventManager.Instance.Register< AchievementInfo >(OnAchieventment);
	}
	
	void OnDestroy()
	{
		EventManager.Instance.Unregister< AchievementInfo >(OnAchieventment);
	}
	
	void OnAchieventment(AchievementInfo achievementInfo)
	{
		NGUIRes.SetIcon(icon, achievementInfo.icon, true);
		NGUIRes.SetText(name, achievementInfo.name);
		tweenAnchor.from = inFrom;
		tweenAnchor.to = inTo;
		tweenAnchor.duration = inTime;
		tweenAnchor.ResetToBeginning();
		tweenAnchor.enabled = true;
		
		SingletonScript<Handler>.Instance.HandleDelay((Handler.Message message) =>
		{
			tweenAnchor.from = outFrom;
			tweenAnchor.to = outTo;
			tweenAnchor.duration = outTime;
			tweenAnchor.ResetToBeginning();
			tweenAnchor.enabled = true;
		}, delay);
	}
}
