/*
 * Reads one saved achievement value and stamps another with the current UTC time, so that setting
 * each property triggers its linked event check. The nested Achievement derives from
 * AbsAchievement, whose handlers react to property sets: setting testInt checks
 * TestAchievementEvent, and setting testLast checks TestDailyBonus. The test event reports that it
 * happened on every check and rewards itself.
 */
using System;
using UnityEngine;
using Jalrinor.Achievements;

public class AchievementTest : MonoBehaviour {

	

	// Use this for initialization
	void Start () {
		Achievement achievement = Achievement.GetInstance();
		int test = achievement.testInt;
		// This assignment runs through the intercepted setter, so AchievementHandler checks
		// TestDailyBonus with this value and PrefMessageHandler saves it.
		achievement.testLast = DateTime.UtcNow;
	}

	private class Achievement : AbsAchievement {
		public Achievement() {
		}

		private static Achievement sAchievement;
		
		public static Achievement GetInstance() {
			if (sAchievement == null) {
				sAchievement = new Achievement();
			}
			return sAchievement;
		}

		[AchievementAttribute(achievementEventTypes = new Type[] {typeof(TestAchievementEvent)})]
		public int testInt{get; set;}

		[AchievementAttribute(achievementEventTypes = new Type[] {typeof(TestDailyBonus)})]
		public DateTime testLast{get; set;}
	}

	private class TestAchievementEvent : AbsAchievementEvent {

		public TestAchievementEvent()
		{
		}
		#region implemented abstract members of AbsAchievementEvent

		public override string GetKey ()
		{
			return "TestAchievement";
		}

		public override bool OnHappen (object value)
		{
			Dev.Log.D("Happen:" + value);
			// Reward calls OnReward only while the "TestAchievement_r" flag is unset; returning
			// true then lets Check set the "_d" flag and post the event.
			this.Reward();
			return true;
		}

		public override void OnReward ()
		{
			Dev.Log.D("OnReward");
		}
		#endregion
	}

	private class TestDailyBonus : AbsDailyBonusEvent {
		#region implemented abstract members of AbsDailyBonusEvent
		public override int GetDayCount ()
		{
			// Seven days in a streak, so day indexes run 0 to 6.
			return 7;
		}

		public override void OnReward (int dayIndex)
		{
		}
		#endregion
	}
}
