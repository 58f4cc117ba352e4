/*
 * Grants one free roll every twelve hours through a FREE_ROLL background timer, keeping the
 * current timer in item. Each timer event adds a roll, then either restarts the timer with Trigger
 * or removes it once the roll count reaches its limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor;

using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class FreeRollManager : SingletonScript<FreeRollManager>
{
    public const string FREE_ROLL = "FREE_ROLL";
    [HideInInspector]
    public BgTimer.BgTimerItem item;

    public void Start()
    {
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnFreeRoll);
        item = BgTimer.Instance.GetItem(FREE_ROLL);
    }

    void OnFreeRoll(BgTimer.BgTimerItem bgTimerItem)
    {
        if (FREE_ROLL.Equals(bgTimerItem.session))
        {
            ShooterData.Instance.UpdateItemInfo("Use", "free_roll", 1, false, true);

            ItemInfo rollInfo = ShooterData.Instance.GetItemInfo("free_roll");
            // Stopping at the limit ends the cycle, and a later Trigger call is needed to start it
            // again.
            if (rollInfo.count >= rollInfo.count_limit)
            {
                BgTimer.Instance.Remove(bgTimerItem);
                item = null;
            }
            else
            {
                Trigger();
            }
        }
    }

    public void Trigger()
    {
        item = new BgTimer.BgTimerItem();
        item.session = FREE_ROLL;
        item.time = DateTime.UtcNow.AddHours(12);
        BgTimer.Instance.Add(item);
    }
}
