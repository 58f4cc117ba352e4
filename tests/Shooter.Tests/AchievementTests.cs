/*
 * Tests the achievement and preference machinery behind AbsAchievement properties. An Achievement
 * property posts its event through EventManager once its threshold is met, and rewards only once.
 * AopPref and plain properties persist in PlayerPrefs across instances. An AbsDailyBonusEvent
 * opens days by the stored date. Each test checks the PlayerPrefs keys that are written, so state
 * left by one instance is read by the next.
 */
using System;
using System.Collections.Generic;
using Jalrinor.Achievements;
using Jalrinor.Aop;
using Jalrinor.Events;
using UnityEngine;
using Xunit;

public class AchievementTests : EngineFixture
{
    /// <summary>
    /// OnHappen counts a value of 3 or more as reached. The static counter shows rewards made
    /// through the posted instance.
    /// </summary>
    class KillsEvent : AbsAchievementEvent
    {
        public static int rewards;

        public override bool OnHappen(object value) { return (int) value >= 3; }

        public override void OnReward() { rewards++; }
    }

    /// <summary>
    /// It is listed ahead of KillsEvent on kills, so the first test also requires that a throwing
    /// event does not stop the next one from being posted.
    /// </summary>
    class BrokenEvent : AbsAchievementEvent
    {
        public override bool OnHappen(object value) { throw new InvalidOperationException("broken"); }

        public override void OnReward() { }
    }

    class Record : AbsAchievement
    {
        [Achievement(achievementEventTypes = new Type[] { typeof(BrokenEvent), typeof(KillsEvent) })]
        public int kills { get; set; }

        [AopPref(Key = "coins", DefaultValue = 5)]
        public int coins { get; set; }

        public string name { get; set; }

        public bool sound { get; set; }
    }

    [Fact]
    public void AchievementPropertyFiresItsEventOnceThroughTheAopContextAndRewardsOnce()
    {
        // rewards is static, so it is reset before this test counts.
        KillsEvent.rewards = 0;
        List<AbsAchievementEvent> posted = new List<AbsAchievementEvent>();
        Action<AbsAchievementEvent> listener = e => posted.Add(e);
        // The listener is unregistered in finally, so it does not stay on the EventManager
        // singleton for later tests.
        EventManager.Instance.Register(listener);
        try
        {
            Record record = new Record();
            record.kills = 2;
            Assert.Empty(posted);

            // 2 was below the threshold and posted nothing. 3 posts once and 4 does not post
            // again, and the done flag is stored under KillsEvent_d.
            record.kills = 3;
            record.kills = 4;
            Assert.Single(posted);
            Assert.IsType<KillsEvent>(posted[0]);
            Assert.Equal(1, PlayerPrefs.GetInt("KillsEvent_d"));

            // Reward is called twice, yet OnReward runs once, and the rewarded flag is stored
            // under KillsEvent_r.
            posted[0].Reward();
            posted[0].Reward();
            Assert.Equal(1, KillsEvent.rewards);
            Assert.Equal(1, PlayerPrefs.GetInt("KillsEvent_r"));
        }
        finally
        {
            EventManager.Instance.Unregister(listener);
        }
    }

    [Fact]
    public void PrefMessageHandlerKeepsPropertiesInPlayerPrefs()
    {
        Record record = new Record();
        // The DefaultValue of 5 is read back before anything is written.
        Assert.Equal(5, record.coins);

        record.coins = 7;
        record.name = "sniper";
        record.sound = true;

        Assert.Equal(7, PlayerPrefs.GetInt("coins"));
        // A fresh instance reads back what the first wrote, including the unattributed name and
        // sound.
        Record other = new Record();
        Assert.Equal(7, other.coins);
        Assert.Equal("sniper", other.name);
        Assert.True(other.sound);
    }

    class Daily : AbsDailyBonusEvent
    {
        public readonly List<int> rewarded = new List<int>();

        public override int GetDayCount() { return 3; }

        public override void OnReward(int dayIndex) { rewarded.Add(dayIndex); }

        public string States()
        {
            return string.Join(",", GetDailyStates(true).ConvertAll(s => s.ToString()).ToArray());
        }
    }

    [Fact]
    public void DailyBonusOpensOneDayPerNewDayAndNoneTheSameDay()
    {
        Daily daily = new Daily();
        // The first Check with no stored date opens day one and stores today.
        daily.Check(null);
        Assert.Equal("Rewardable,UnAvailable,UnAvailable", daily.States());
        Assert.Equal(AbsDailyBonusEvent.GetToday(), daily.GetLastDateTime());

        // A second Check on the same day opens nothing more.
        daily.Check(null);
        Assert.Equal("Rewardable,UnAvailable,UnAvailable", daily.States());

        // Backdating the stored date by one day makes the next Check open day two. Each Reward
        // takes the next rewardable day in order, 0 then 1.
        daily.SetLastDateTime(AbsDailyBonusEvent.GetYestoday());
        daily.Check(null);
        Assert.Equal("Rewardable,Rewardable,UnAvailable", daily.States());

        daily.Reward();
        daily.Reward();
        Assert.Equal(new[] { 0, 1 }, daily.rewarded);
        Assert.Equal("Rewarded,Rewarded,UnAvailable", daily.States());
    }

    [Fact]
    public void DailyBonusRestartsAtDayOneAfterMissedDaysAndAfterTheLastDay()
    {
        Daily daily = new Daily();
        daily.SetDailyStates(new List<AbsDailyBonusEvent.DailyState> { AbsDailyBonusEvent.DailyState.Rewarded, AbsDailyBonusEvent.DailyState.Rewarded, AbsDailyBonusEvent.DailyState.UnAvailable });
        // Three days back counts as missed days, so the run restarts at day one and the earlier
        // rewards are cleared.
        daily.SetLastDateTime(AbsDailyBonusEvent.GetToday().AddDays(-3));
        daily.Check(null);
        Assert.Equal("Rewardable,UnAvailable,UnAvailable", daily.States());

        daily.SetDailyStates(new List<AbsDailyBonusEvent.DailyState> { AbsDailyBonusEvent.DailyState.Rewarded, AbsDailyBonusEvent.DailyState.Rewarded, AbsDailyBonusEvent.DailyState.Rewarded });
        // With all three days taken, a new day wraps back to day one.
        daily.SetLastDateTime(AbsDailyBonusEvent.GetYestoday());
        daily.Check(null);
        Assert.Equal("Rewardable,UnAvailable,UnAvailable", daily.States());
    }

    [Fact]
    public void AchievementTestComponentOpensTheDailyBonusOnStart()
    {
        // One frame runs the component's start, which writes the daily states and date under the
        // DailyBonusEvent_ keys.
        new GameObject("AchievementTest").AddComponent<AchievementTest>();
        Engine.Frame();

        Assert.Equal("Rewardable", PlayerPrefs.GetString("DailyBonusEvent_daily").Split(',')[0]);
        Assert.Equal(AbsDailyBonusEvent.GetToday().ToString(), PlayerPrefs.GetString("DailyBonusEvent_time"));
    }
}
