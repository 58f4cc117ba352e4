/*
 * Shows a badge with the count from ShooterData's done-achievements query, hiding both the sprite
 * and the label when it is zero; it rechecks in Awake, on every AchievementInfo event and when
 * called.
 */
using UnityEngine;
using Jalrinor.Events;
using Jalrinor.Excel;

public class AchievementCount : MonoBehaviour
{
	public UISprite us;
	public UILabel text;
	
	// Use this for initialization
	void Awake ()
	{
		Check();
		EventManager.Instance.Register< AchievementInfo >(OnAchievement);
	}
	
	void OnDestroy()
	{
		EventManager.Instance.Unregister< AchievementInfo >(OnAchievement);
	}
	
	void OnAchievement(AchievementInfo achievementInfo)
	{
		Check();
	}
	
	public void Check()
	{
		int count = ShooterData.Instance.GetDoneAchivementInfosCount();
		if(count > 0)
		{
			us.enabled = true;
			text.enabled = true;
			text.text = count.ToString();
		}else
		{
			us.enabled = false;
			text.enabled = false;
		}
	}
}
