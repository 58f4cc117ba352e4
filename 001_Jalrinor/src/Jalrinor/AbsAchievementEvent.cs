/*
 * Base types for achievement events that keep their progress in PlayerPrefs under keys built from
 * GetKey. Check runs OnHappen only while the "_d" flag is unset; on success it sets that flag and
 * posts the event. Reward calls OnReward only while the "_r" flag is unset. AbsDailyBonusEvent
 * disables both flags so that every Check re-evaluates. Instead it stores the last grant date
 * under "_time" and a comma-separated list of per-day states under "_daily", cached in
 * dailyStates.
 */
using UnityEngine;
using Jalrinor.Cs;
using System;
using System.Collections.Generic;

namespace Jalrinor {
	namespace Achievements {
		public abstract class AbsAchievementEvent : Events.IEvent
		{
			
			public abstract bool OnHappen(object value);
			
			public abstract void OnReward();
			
			protected AbsAchievementEvent()
			{
			}
			
			public virtual string GetKey() {
				return GetType().Name;
			}
			
			/// <summary>
			/// Done is set before Post, so handlers of the posted event already see IsDone as true.
			/// </summary>
			public virtual void Check(object value) {
				if (!IsDone()) {
					if (OnHappen(value)) {
						Done();
						Events.EventManager.Instance.Post(this);
					}
				}
			}
			
			public virtual void Reward() {
				Dev.Log.D("Reward");
				if (!IsRewarded()) {
					Rewarded();
					OnReward();
				}
			}
			
			public virtual bool IsDone() {
				return UnityEngine.PlayerPrefs.GetInt(GetKey() + "_d", 0) == 1;
			}
			
			public virtual void Done() {
				UnityEngine.PlayerPrefs.SetInt(GetKey() + "_d", 1);
			}
			
			public virtual bool IsRewarded() {
				return UnityEngine.PlayerPrefs.GetInt(GetKey() + "_r", 0) == 1;
			}
			
			public virtual void Rewarded() {
				UnityEngine.PlayerPrefs.SetInt(GetKey() + "_r", 1);
			}
		}

		public abstract class AbsDailyBonusEvent : AbsAchievementEvent
		{

			public const string KEY = "DailyBonusEvent";

			protected List<DailyState> dailyStates;

			public enum DailyState {
				UnAvailable,
				Rewardable,
				Rewarded
			}
			
			protected AbsDailyBonusEvent()
			{
			}
			
			public override string GetKey() {
				return KEY;
			}
			
			public abstract int GetDayCount();
			
			/// <summary>
			/// The gap is truncated to whole days. The stored date is midnight UTC, and it defaults
			/// to yesterday's midnight, so the first check gives a gap of 1. For example, with the
			/// last date at yesterday 00:00 and now at today 15:00, the gap is 1.6, which becomes
			/// 1, so the next day is unlocked. The same day gives 0, and nothing changes.
			/// </summary>
			public override bool OnHappen(object value) {
				bool isHappen = false;
				TimeSpan dayGap = DateTime.UtcNow - GetLastDateTime();
				if ((int) dayGap.TotalDays == 1) {
					int newDay = GetLastRewardedDay() + 1;
					// After the last day (index 6 of 7), the streak starts again at day 0.
					if (newDay >= GetDayCount()) {
						ClearDailyStates();
						SetDailyState(0, DailyState.Rewardable);
					}
					else {
						SetDailyState(newDay, DailyState.Rewardable);
					}
					isHappen = true;
					SetLastDateTime();
				}
				else if ((int) dayGap.TotalDays > 1){
					ClearDailyStates();
					SetDailyState(0, DailyState.Rewardable);
					isHappen = true;
					SetLastDateTime();
				}
				return isHappen;
			}
			
			public override void OnReward() {
				// GetNewDay is one past the highest marked day, so Reward(dayIndex) walks over
				// every marked day.
				Reward(GetNewDay());
			}
			
			/// <summary>
			/// Every day from 0 to dayIndex that is still Rewardable becomes Rewarded and gets
			/// OnReward(i). Earlier unclaimed days are paid out too. Indexes outside the day count
			/// are skipped.
			/// </summary>
			public void Reward(int dayIndex) {
				for (int i = 0; i <= dayIndex; i++) {
					if (i >= 0 && i < GetDayCount()) {
						if (GetDailyState(i) == DailyState.Rewardable) {
							SetDailyState(i, DailyState.Rewarded);
							OnReward(i);
						}
					}
				}
			}
			
			public void RewardOne(int dayIndex) {
				if (dayIndex >= 0 && dayIndex < GetDayCount()) {
					if (GetDailyState(dayIndex) == DailyState.Rewardable) {
						SetDailyState(dayIndex, DailyState.Rewarded);
						OnReward(dayIndex);
					}
				}
			}
			
			public abstract void OnReward(int dayIndex);
			
			public static DateTime GetToday() {
				DateTime dt = DateTime.UtcNow;
				return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
			}
			
			public static DateTime GetYestoday() {
				DateTime dt = DateTime.UtcNow;
				return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0).AddDays(-1);
			}
			
			public DateTime GetLastDateTime() {
				// With no saved date, yesterday's midnight is used, so a first check counts as a
				// one-day gap.
				string time = UnityEngine.PlayerPrefs.GetString(GetKey() + "_time", GetYestoday().ToString());
				return DateTime.Parse(time);
			}
			
			public DateTime GetLastDateTime(DateTime serverYestoday) {
				string time = UnityEngine.PlayerPrefs.GetString(GetKey() + "_time", serverYestoday.ToString());
				return DateTime.Parse(time);
			}
			
			public void SetLastDateTime() {
				SetLastDateTime(GetToday());
			}
			
			public void SetLastDateTime(DateTime dateTime) {
				UnityEngine.PlayerPrefs.SetString(GetKey() + "_time", dateTime.ToString());
			}
			
			public List<DailyState> GetDailyStates(bool refresh) {
				if (dailyStates == null || refresh) {
					// With nothing saved, the string is the single name "UnAvailable". Indexes
					// past the saved entries throw, are caught, and become UnAvailable, so the
					// list always holds GetDayCount() entries.
					string[] states = UnityEngine.PlayerPrefs.GetString(GetKey() + "_daily", DailyState.UnAvailable.ToString()).Split(',');
					dailyStates = new List<DailyState>();
					while(dailyStates.Count < GetDayCount()) {
						dailyStates.Add(DailyState.UnAvailable);
					}
					for (int i = 0; i < GetDayCount(); i++) {
						try {
							// Enum.Parse reads the state names written by SetDailyStates, for
							// example "Rewarded".
							dailyStates[i] = (DailyState)(int) Enum.Parse(typeof(DailyState), states[i]);
						}
						catch(Exception e) {
							dailyStates[i] = DailyState.UnAvailable;
						}
					}
				}
				return dailyStates;
			}
			
			/// <summary>
			/// Writes state names joined by commas, for example "Rewarded,Rewardable,UnAvailable".
			/// </summary>
			public void SetDailyStates(List<DailyState> dailyStates) {
				this.dailyStates = dailyStates;
				string states = string.Empty;
				if (dailyStates != null) {
					for (int i = 0; i < dailyStates.Count; i++){
						states += dailyStates[i].ToString() + (i == dailyStates.Count - 1 ? string.Empty : ",");
					}
				}
				else {
					// Null clears the cache and stores only "Rewardable", so the next
					// GetDailyStates reloads with day 0 Rewardable and all other days UnAvailable.
					states += DailyState.Rewardable.ToString();
				}
				UnityEngine.PlayerPrefs.SetString(GetKey() + "_daily", states);
			}
			
			public void ClearDailyStates() {
				SetDailyStates(null);
			}
			
			public int GetNewDay() {
				return GetLastRewardedDay() + 1;
			}
			
			/// <summary>
			/// Scans from the end for the last Rewardable or Rewarded day and returns -1 if there
			/// is none. For example, [Rewarded, Rewardable, UnAvailable, ...] gives 1.
			/// </summary>
			public int GetLastRewardedDay() {
				int lastDay = -1;
				List<DailyState> states = GetDailyStates(false);
				
				for (int i = states.Count - 1; i >= 0; i--) {
					if (states[i] == DailyState.Rewardable || states[i] == DailyState.Rewarded) {
						lastDay = i;
						break;
					}
				}
				return lastDay;
			}
			
			/// <summary>
			/// dayIndex must lie in 0 to GetDayCount() - 1, or the list indexer throws.
			/// </summary>
			public DailyState GetDailyState(int dayIndex) {
				return GetDailyStates(false)[dayIndex];
			}
			
			public virtual void SetDailyState(int dayIndex, DailyState state) {
				List<DailyState> states = GetDailyStates(false);
				// Changes the cached list and then saves the whole list back.
				states[dayIndex] = state;
				SetDailyStates(states);
			}

			/// <summary>
			/// Always false, so Check calls OnHappen on every set, and the base "_d" and "_r" keys
			/// are never written.
			/// </summary>
			public override bool IsDone ()
			{
				return false;
			}
			public override void Done ()
			{
			}
			public override bool IsRewarded ()
			{
				return false;
			}
			public override void Rewarded ()
			{
			}
		}
	}	
}
