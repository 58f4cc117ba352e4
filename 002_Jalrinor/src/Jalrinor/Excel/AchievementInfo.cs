/*
 * Binds one achievement row to a GameContext integer key. StartListening, called by Init, watches
 * gc_key, and OnChange reports the achievement once the value reaches gc_value. Reward grants
 * reward_id and saves the row.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using Jalrinor.Events;

namespace Jalrinor.Excel
{
	[Serializable]
	public class AchievementInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;

		[Column(Upgrade = true)]
		public string group_id;

		[Column(Upgrade = true)]
		public string name;

		[Column(Upgrade = true)]
		public string description;

		[Column(Upgrade = true)]
		public string icon;

		[Column(Upgrade = true)]
		public string gc_key;

		[Column(Upgrade = true)]
		public int gc_value;

		/// <summary>
		/// 此处的 item_id bucks | money | item_xxx(手电 塔防) | cha_xxx(英雄)
		/// </summary>
		[Column(Upgrade = true)]
		public string reward_id;

		[Column(Upgrade = true)]
		public int reward_count;

		public bool isRewarded;

		public bool isShowed;

		[Column(Ignore = true)]
		public int currentStar;
		[Column(Ignore = true)]
		public int maxStar;


		#region IDataItem interface

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return id; }
			set { id = value; }
		}

		public override bool Equals(object obj)
		{
			var other = (AchievementInfo)obj;
			return id.Equals(other.id);
		}

		#endregion

		public void Init()
		{
			StartListening();
		}

		public void StartListening()
		{
			GameContext.Instance.RegisterKvListener<int>(gc_key, OnChange);
		}

		public void StopListening()
		{
			// Removal works because a delegate to the same method on the same instance compares
			// equal to the registered one, provided gc_key is unchanged.
			GameContext.Instance.UnregisterKvListener<int>(gc_key, OnChange);
		}

		private void OnChange(string key, int oldValue, int newValue, object[] messages)
		{
			// isShowed limits the notice to one: with gc_value 10, a change to 10 posts the event,
			// sets isShowed, queues a save and logs, and later changes do nothing.
			if (newValue >= gc_value && !isShowed)
			{
				EventManager.Instance.Post(this);
				isShowed = true;
				ThreadHandler.Instance.Run(() => { ShooterData.Instance.Update(this); });

				Singleton<FlurryLogger>.Instance.Achievement_Complete(GameContext.Instance.st_install_day, name);
			}
		}

		public bool IsAwailable()
		{
			// Reports only whether the reward is still unclaimed; IsDone separately checks whether
			// the target is reached.
			return !isRewarded;
		}

		public bool IsDone()
		{
			return GameContext.Instance.GetKvPref<int>(gc_key) >= gc_value;
		}

		public void Reward()
		{
			isRewarded = true;
			ShooterData.Instance.UpdateItemInfo("Achievement", reward_id, reward_count, true, true);
			ShooterData.Instance.Update(this);
		}
	}
}
