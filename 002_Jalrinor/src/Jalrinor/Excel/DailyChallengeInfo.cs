/*
 * Tracks one daily challenge against a GameContext integer key. Reset records the current value as
 * the baseline, registers OnChange and queues a save. OnChange then follows the key according to
 * target_type and posts the challenge while it is done and unrewarded. Reward marks it claimed,
 * grants reward_id, saves at once and bumps the challenge counter.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using Jalrinor.Events;

namespace Jalrinor.Excel
{
	[Serializable]
	public class DailyChallengeInfo : Jalrinor.Datas.Sqlites.Orm.IDataItem<string>
	{
		public const string KEY_ = "DailyChallengeInfo";

		public const string _CURRENT_VALUE = "_current_value";

		public const string _IS_REWARDED = "is_rewarded";

		public const string TYPE_RELATIVE = "relative";
		public const string TYPE_ABS = "abs";
		public const string TYPE_MAX = "max";

		[Column(IsPrimaryKey = true)]
		public string id;

		[Column(Upgrade = true)]
		public int group_id;

		[Column(Upgrade = true)]
		public string name;

		[Column(Upgrade = true)]
		public string description;

		[Column(Upgrade = true)]
		public string icon;

		[Column(Upgrade = true)]
		public string target_key;

		[Column(Upgrade = true)]
		public int target_value;

		[Column(Upgrade = true)]
		public string target_type;

		[Column(Upgrade = true)]
		public string reward_id;

		[Column(Upgrade = true)]
		public int reward_count;

		public int current_value;

		public int init_value;

		public bool is_rewarded;


		public override bool Equals(object obj)
		{
			var other = (DailyChallengeInfo) obj;
			return id.Equals(other.id);
		}

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get { return id; }
			set { id = value; }
		}

		[Column(Ignore = true)]
		public bool isDone
		{
			get
			{
				// An unknown target_type is scored like relative.
				switch (target_type)
				{
					case TYPE_RELATIVE:
						return current_value - init_value >= target_value;
					case TYPE_ABS:
					case TYPE_MAX:
						return current_value >= target_value;
					default:
						return current_value - init_value >= target_value;
				}
			}
		}

		public string Key()
		{
			// Gives a key per challenge, such as "DailyChallengeInfo7" for id "7".
			return KEY_ + id;
		}

		public float GetProgress()
		{
			switch (target_type)
			{
				case TYPE_RELATIVE:
					// Relative progress counts from the Reset baseline: init 40, current 47 and
					// target 10 give 0.7 and "7/10"; target_value 0 yields an infinite or NaN
					// float instead of an exception.
					return (current_value - init_value)*1f/target_value;
				case TYPE_ABS:
				case TYPE_MAX:
					return current_value*1f/target_value;
				default:
					return (current_value - init_value)*1f/target_value;
			}
		}

		public string GetProgressStr()
		{
			switch (target_type)
			{
				case TYPE_RELATIVE:
					return (current_value - init_value) + "/" + target_value;
				case TYPE_ABS:
				case TYPE_MAX:
					return current_value + "/" + target_value;
				default:
					return (current_value - init_value) + "/" + target_value;
			}
		}


		public void Reset()
		{
			is_rewarded = false;
			// The baseline comes from GameContext.GetValue cast to int, so relative challenges
			// count only gains made after this call.
			init_value = (int)GameContext.Instance.GetValue(target_key);
			current_value = init_value;
			Register();

			ThreadHandler.Instance.Run(() => { ShooterData.Instance.Update(this); });
		}

		public void Register()
		{
			GameContext.Instance.RegisterKvListener<int>(target_key, OnChange);
		}

		private void OnChange(string key, int oldValue, int newValue, object[] messages)
		{
			// abs and relative copy the new value, and max keeps the highest value seen; any other
			// target_type leaves current_value unchanged.
			switch (target_type)
			{
				case TYPE_RELATIVE:
				case TYPE_ABS:
					current_value = newValue;
					break;
				case TYPE_MAX:
					current_value = Mathf.Max(current_value, newValue);
					break;
			}

			ThreadHandler.Instance.Run(() => { ShooterData.Instance.Update(this); });

			// The post repeats on every later change while the challenge is done and unrewarded,
			// not only on the first crossing.
			if (is_rewarded || !isDone)
				return;

			EventManager.Instance.Post(this);
		}

		public void Reward()
		{
			is_rewarded = true;
			ShooterData.Instance.UpdateItemInfo("DailyChallenge", reward_id, reward_count, true, true);
			ShooterData.Instance.Update(this);
			GameContext.Instance.st_challeng_count++;
		}
	}
}
