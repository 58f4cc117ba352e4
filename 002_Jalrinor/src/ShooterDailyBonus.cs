/*
 * Tracks a seven-day login reward streak on top of AbsDailyBonusEvent's stored day states and last
 * date. FromServer and OnHappen apply the same rule, one using a server seconds value and the
 * other the device clock. Exactly one whole day since the last date unlocks the next day, more
 * than one restarts at day 0, and less changes nothing. The query methods read the state list.
 * OnReward grants the reward row for a claimed day and shows it in a balloon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor;

using Jalrinor.Achievements;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using jalriNor.Net;

public class ShooterDailyBonus : AbsDailyBonusEvent
{
    private static ShooterDailyBonus sInstance;

    public static ShooterDailyBonus Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ShooterDailyBonus();
                sInstance.GetDailyStates(true);
                // Equivalent to !tutorials_all || tutorials_mission: on first access the platform
                // time request is skipped only when tutorials_all is set and tutorials_mission is
                // not.
                if (!GameContext.Instance.tutorials_all || GameContext.Instance.tutorials_all && GameContext.Instance.tutorials_mission)
                {
                    Platform.GetTime();
                }
            }
            return sInstance;
        }
    }

    public bool FromServer(long seconds)
    {
        bool result = false;

        // Server seconds count from sFromTime; sYesterday is the same instant 86400 seconds
        // earlier.
        DateTime sTime = BgTimer.BgTimerItem.sFromTime.AddSeconds(seconds);
        DateTime sYesterday = BgTimer.BgTimerItem.sFromTime.AddSeconds(seconds - 86400);
        
        DateTime sDate = new DateTime(sTime.Year, sTime.Month, sTime.Day, 0, 0, 0);
        DateTime sLastDate = new DateTime(sYesterday.Year, sYesterday.Month, sYesterday.Day, 0, 0, 0);

        // Truncated whole days pick the case. With the last date at Monday midnight, a server time
        // of Tuesday 15:00 gives 1.6, so 1, and the streak advances. Wednesday 01:00 gives 2.04,
        // so 2, and the streak restarts.
        TimeSpan timeSpan = sTime - GetLastDateTime(sLastDate);
        if ((int)timeSpan.TotalDays == 1)
        {
            int dayIndex = GetLastRewardedDay() + 1;
            // Past day index 6 the streak wraps to day 0; reaching index 6 sets st_continuously_7.
            if (dayIndex >= GetDayCount())
            {
                ClearDailyStates();
                SetDailyState(0, DailyState.Rewardable);
            }
            else
            {
                if (dayIndex == GetDayCount() - 1)
                {
                    GameContext.Instance.st_continuously_7 = 1;
                }
                SetDailyState(dayIndex, DailyState.Rewardable);
            }
            result = true;
            // The stored last date is the server day's midnight, so the next day counts from 00:00
            // rather than from this call's time.
            SetLastDateTime(sDate);
        }
        else if ((int)timeSpan.TotalDays > 1)
        {
            if ((int)timeSpan.TotalDays >= 7)
            {
                GameContext.Instance.st_notplay_7 = 1;
            }

            ClearDailyStates();
            SetDailyState(0, DailyState.Rewardable);
            result = true;
            SetLastDateTime(sDate);
        }

        // Posted on every call, even when nothing changed, with no payload.
        EventManager.Instance.Post((DailyRewardInfo)null);

        return result;
    }

    public override bool OnHappen(object value)
    {
        bool result = false;

        // Same rules as FromServer, but measured against the device UTC clock and without passing
        // a date to GetLastDateTime or SetLastDateTime.
        TimeSpan timeSpan = DateTime.UtcNow - GetLastDateTime();
        if ((int)timeSpan.TotalDays == 1)
        {
            int dayIndex = GetLastRewardedDay() + 1;
            if (dayIndex >= GetDayCount())
            {
                ClearDailyStates();
                SetDailyState(0, DailyState.Rewardable);
            }
            else
            {
                if (dayIndex == GetDayCount() - 1)
                {
                    GameContext.Instance.st_continuously_7 = 1;
                }
                SetDailyState(dayIndex, DailyState.Rewardable);
            }
            result = true;
            SetLastDateTime();
        }
        else if ((int)timeSpan.TotalDays > 1)
        {
            if ((int)timeSpan.TotalDays >= 7)
            {
                GameContext.Instance.st_notplay_7 = 1;
            }

            ClearDailyStates();
            SetDailyState(0, DailyState.Rewardable);
            result = true;
            SetLastDateTime();
        }

        EventManager.Instance.Post((DailyRewardInfo)null);

        return result;
    }

    public override int GetDayCount()
    {
        return 7;
    }

    public bool IsAvailable()
    {
        List<DailyState> states = GetDailyStates(false);
        for (int i = states.Count - 1; i >= 0; i--)
        {
            if (states[i] == DailyState.Rewardable)
            {
                return true;
            }
        }
        return false;
    }

    public int GetAvailableDay()
    {
        List<DailyState> states = GetDailyStates(false);
        for (int i = states.Count - 1; i >= 0; i--)
        {
            if (states[i] == DailyState.Rewardable)
            {
                // Gives the 1-based day of the latest rewardable entry, so index 2 gives day 3;
                // with none rewardable it still returns 1.
                return i + 1;
            }
        }
        return 1;
    }

    public int GetAvailableDayCount()
    {
        int count = 0;
        List<DailyState> states = GetDailyStates(false);
        for (int i = states.Count - 1; i >= 0; i--)
        {
            if (states[i] == DailyState.Rewardable)
            {
                count++;
            }
        }
        return count;
    }

    public override void SetDailyState(int dayIndex, DailyState state)
    {
        base.SetDailyState(dayIndex, state);
    }

    public override void OnReward(int dayIndex)
    {
        List<DailyRewardInfo> rewards = ShooterData.Instance.SelectAll<DailyRewardInfo>();
        // Reward rows are picked by list position, so row order must match day order.
        DailyRewardInfo worldRewardInfo = rewards[dayIndex];

        // The seventh day goes through the reward table, and the balloon shows the first granted
        // item's icon and count. Other days add reward_id directly, using the row's own count and
        // icon.
        if (dayIndex == 6)
        {
            List<RewardInfo> rewardInfo = ShooterData.Instance.Reward(worldRewardInfo.reward_id, 1, true);
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo[0].ItemInfo_ID);
            SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<DailyRewardAdapter>("_UI").btnGo.GetComponent<UIAnchor>(), itemInfo.icon, "x" + rewardInfo[0].rewardCount,
                new Vector2(0, 0.100f), new Vector2(0, 0.0f), 3f);
        }
        else
        {
            ShooterData.Instance.UpdateItemInfo("DailyReward", worldRewardInfo.reward_id, worldRewardInfo.reward_count, true, true);
            SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<DailyRewardAdapter>("_UI").btnGo.GetComponent<UIAnchor>(), worldRewardInfo.icon, "x" + worldRewardInfo.reward_count,
                new Vector2(0, 0.100f), new Vector2(0, 0.0f), 3f);
        }
        // Posted after granting so listeners receive the claimed row.
        EventManager.Instance.Post(worldRewardInfo);
    }

}
