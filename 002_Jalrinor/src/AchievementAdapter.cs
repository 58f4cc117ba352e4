/*
 * Fills achievement list rows from ShooterData and lets the player claim rewards. Reset reloads
 * and sorts the list before the base adapter's reset. ResetView sets a row's icons, texts, stars,
 * progress bar and claim button for one of three states. OnReceive grants a finished, unclaimed
 * reward, then rebuilds the list and rechecks both achievement badges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Cs;
using System;

public class AchievementAdapter : AbsListAdapter< AchievementInfo >
{
	static Color sColorIng = Color.red;
	static Color sColorDone = Color.green;

	void Start ()
	{
		// Reset loads the list again, so this assignment is replaced.
		Items = ShooterData.Instance.GetAvailableAchievementInfos ();
		Reset();
		// After the rebuild, every view object is deactivated together with its children.
		for(int i = 0; i < Views.Count; i++)
		{
			Views[i].SetActiveRecursively(false);
		}
	}
	
	public override void Reset ()
	{
		Items = ShooterData.Instance.GetAvailableAchievementInfos ();
		// AchievementComparer puts claimable entries first, then those in progress, then claimed
		// ones.
		Items.Sort(0, Items.Count, new AchievementComparer());
		base.Reset();
	}
	
	public override void ResetView (int index, GameObject view)
	{
		AchievementInfo achievement = GetItem(index);
		if(achievement != null)
		{
			// The reward icon comes from the item the achievement awards.
			ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(achievement.reward_id);
			
			UISprite rewardSprite1 = GetViewComponent<UISprite>(view, "achievenment_01_reward_icon");
			UILabel rewardLabel1 = GetViewComponent<UILabel>(view, "achievenment_01_reward_count");
			UISprite rewardSprite2 = GetViewComponent<UISprite>(view, "achievenment_01_reward_icon_single");
			UILabel rewardLabel2 = GetViewComponent<UILabel>(view, "achievenment_01_reward_count_single");
			
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "achievenment_01_icon01"), achievement.icon, true);
			NGUIRes.SetIcon(rewardSprite1, itemInfo.icon, true);
			rewardLabel1.text = "+" + achievement.reward_count;
			NGUIRes.SetIcon(rewardSprite2, itemInfo.icon, true);
			rewardLabel2.text = "+" + achievement.reward_count;
			GetViewComponent<UILabel>(view, "achievenment_01_name").text = achievement.name;
			GetViewComponent<UILabel>(view, "achievenment_01_description").text = achievement.description;
			
			//Received: 已经领取，不显示进度
			if(achievement.isRewarded)
			{
				// In all three states the first reward pair is hidden and the _single pair is
				// shown, so only the latter's texts are visible.
				rewardSprite1.enabled = false;
				rewardLabel1.enabled = false;
				rewardSprite2.enabled = true;
				rewardLabel2.enabled = true;
				GetViewComponent<UILabel>(view, "achievenment_01_complete").enabled = true;
				GetViewComponent<UISprite>(view, "achievenment_01_btn01").gameObject.SetActiveRecursively(false);
				GetViewComponent<UILabel>(view, "achievenment_01_progress").enabled = false;
				GetViewComponent<UILabel>(view, "achievenment_01_target").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_frame09").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_progress01").enabled = false;
			}else if(achievement.IsDone())//Receive: 完成没领取的情况要显示Receive按钮，不显示进度
			{
				rewardSprite1.enabled = false;
				rewardLabel1.enabled = false;
				rewardSprite2.enabled = true;
				rewardLabel2.enabled = true;
				GetViewComponent<UILabel>(view, "achievenment_01_complete").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_btn01").gameObject.SetActiveRecursively(true);
				GetViewComponent<UILabel>(view, "achievenment_01_progress").enabled = false;
				GetViewComponent<UILabel>(view, "achievenment_01_target").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_frame09").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_progress01").enabled = false;
			}else//InProcess: 未完成的情况显示进度条
			{
				rewardSprite1.enabled = false;
				rewardLabel1.enabled = false;
				rewardSprite2.enabled = true;
				rewardLabel2.enabled = true;
				GetViewComponent<UILabel>(view, "achievenment_01_complete").enabled = false;
				GetViewComponent<UISprite>(view, "achievenment_01_btn01").gameObject.SetActiveRecursively(false);
				GetViewComponent<UILabel>(view, "achievenment_01_progress").enabled = true;
				GetViewComponent<UILabel>(view, "achievenment_01_target").enabled = true;
				GetViewComponent<UISprite>(view, "achievenment_01_frame09").enabled = true;
				GetViewComponent<UISprite>(view, "achievenment_01_progress01").enabled = true;
			}
			
			// The first maxStar of the five frames are shown; a maxStar above five shows all of
			// them.
			List<UISprite> sp = new List<UISprite>();
			sp.Add(GetViewComponent<UISprite>(view, "achievenment_01_starframe01"));
			sp.Add(GetViewComponent<UISprite>(view, "achievenment_01_starframe02"));
			sp.Add(GetViewComponent<UISprite>(view, "achievenment_01_starframe03"));
			sp.Add(GetViewComponent<UISprite>(view, "achievenment_01_starframe04"));
			sp.Add(GetViewComponent<UISprite>(view, "achievenment_01_starframe05"));
			for(int i = 0; i < sp.Count; i++)
			{
				if(i < achievement.maxStar)
				{
					sp[i].enabled = true;
				}else
				{
					sp[i].enabled = false;
				}
			}
			
			List<UISprite> star = new List<UISprite>();
			star.Add(GetViewComponent<UISprite>(view, "achievenment_01_star01"));
			star.Add(GetViewComponent<UISprite>(view, "achievenment_01_star02"));
			star.Add(GetViewComponent<UISprite>(view, "achievenment_01_star03"));
			star.Add(GetViewComponent<UISprite>(view, "achievenment_01_star04"));
			star.Add(GetViewComponent<UISprite>(view, "achievenment_01_star05"));
			for(int i = 0; i < star.Count; i++)
			{
				// Stars before currentStar are lit, and the currentStar-th only once the
				// achievement is done: currentStar 3 lights stars 1 and 2, or 1 to 3 when done.
				if(i < achievement.currentStar-1)
				{
					star[i].enabled = true;
				}else if(i < achievement.currentStar && achievement.IsDone())
				{
					star[i].enabled = true;
				}else
				{
					star[i].enabled = false;
				}
			}
			
			// The count is read from the key-value store under gc_key; a count of 3 with gc_value
			// 10 fills 0.3, shows "3" and "/10".
			int count = Singleton<GameContext>.Instance.GetKvPref<int>(achievement.gc_key);
			UILabel progressLabel = GetViewComponent<UILabel>(view, "achievenment_01_progress");
			UISprite sprite11 = GetViewComponent<UISprite>(view, "achievenment_01_progress01");
			sprite11.fillAmount = (float)count/achievement.gc_value;
			progressLabel.text = count.ToString ();
			GetViewComponent<UILabel>(view, "achievenment_01_target").text = "/" + achievement.gc_value;
			
			NGUIClick click = GetViewComponent<NGUIClick>(view, "achievenment_01_btn01");
			// Listeners are cleared before adding, so a reused row does not call OnReceive once
			// for every rebuild.
			click.ClearListener ();
			click.obj = achievement;
			click.onClick += OnReceive;
		}
	}
	
	void OnReceive(GameObject go, object obj)
	{
		AchievementInfo achievement = (AchievementInfo)obj;
		// Effects and the reward run only for a finished, unclaimed achievement; the rebuild and
		// badge checks below run on every click.
		if(achievement.IsDone() && !achievement.isRewarded)
		{
			Singleton< Jalrinor.Tasks.TaskManager >.Instance.Submit(new UIParticleTask(go.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
			SingletonScript< ShooterSoundManager >.Instance.PlayEffect("fx_levelup1", false);
			achievement.Reward();
		}
		Reset();
		// Both badges are found by name in GameObjectPool.
		GameObjectPool.Instance.FindComponent<AchievementCount>("AchivementCount").Check();
		GameObjectPool.Instance.FindComponent<AchievementCount>("AchivementCountReady").Check();
	}
	
	public class AchievementComparer: IComparer<AchievementInfo>
	{
		public int Compare (AchievementInfo x, AchievementInfo y)
		{
			// False sorts before true, so unclaimed entries come first; the reversed IsDone
			// comparison puts done before not done, and remaining ties fall to name.
			int ret = x.isRewarded.CompareTo(y.isRewarded);
			if(ret == 0)
			{
				ret = y.IsDone().CompareTo(x.IsDone());
				if(ret == 0)
				{
					ret = x.isRewarded.CompareTo(y.isRewarded);
					if(ret == 0)
					{
						ret = x.name.CompareTo(y.name);
					}
				}
			}
			return ret;
		}
	}
}
