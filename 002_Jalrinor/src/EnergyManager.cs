/*
 * Keeps a regenerating energy counter driven by a shared background timer whose session key is
 * ENERGY. Spending energy through CostEnergy starts a ten-minute timer if none is pending. When
 * that timer's event reaches OnEnergyTime, energy earned since the due time is added, and the
 * timer is either rescheduled or removed near the limit. FillEnergy tops up at once and drops the
 * timer. Start has to run first so that timer events are routed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalrinor;

using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class EnergyManager : SingletonScript<EnergyManager>
{
    /// <summary>
    /// Session key of the regeneration timer; the two keys below are preference keys written on
    /// each spend.
    /// </summary>
    public const string ENERGY = "ENERGY";
    public const string ENERGY_MAX = "ENERGY_MAX";
    public const string ENERGY_CURRENT = "ENERGY_CURRENT";

    public void Start()
    {
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnEnergyTime);
        Platform.ClearNotification();
    }
    
    public bool CostEnergy(int count)
    {
        ItemInfo energyInfo = ShooterData.Instance.GetEnergyInfo();
        if (energyInfo.count >= count)
        {
            // Reached only after the sufficiency check, so a zero or negative request succeeds
            // without changing anything.
            if (count <= 0)
                return true;

            ShooterData.Instance.UpdateItemInfo("Use", energyInfo, -count, true, false);

            BgTimer.BgTimerItem item = BgTimer.Instance.GetItem(ENERGY);
            GameContext.Instance.SetKvPref(ENERGY_MAX, energyInfo.count_limit);
            GameContext.Instance.SetKvPref(ENERGY_CURRENT, energyInfo.count);

            // A timer is started only when none is pending, so repeated spending does not push
            // back the next refill.
            if (item == null)
            {
                NewEnergyTime();
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public void FillEnergy()
    {
        ItemInfo energyInfo = ShooterData.Instance.GetEnergyInfo();
        if (energyInfo != null)
        {
            energyInfo.count = energyInfo.count_limit;
            ShooterData.Instance.Update(energyInfo);
            EventManager.Instance.Post(energyInfo);

            BgTimer.Instance.Remove(ENERGY);
        }
    }

    void OnEnergyTime(BgTimer.BgTimerItem bgTimerItem)
    {
        if (ENERGY.Equals(bgTimerItem.session))
        {
            TimeSpan elapsedTime = DateTime.UtcNow - bgTimerItem.time;
            // One unit per full ten minutes past the due time, plus one for the tick itself:
            // handled 25 minutes late gives 2 + 1 = 3.
            int energy = (int)(elapsedTime.TotalMinutes / 10) + 1;
            energy = Mathf.Max(1, energy);

            ItemInfo energyInfo = ShooterData.Instance.GetEnergyInfo();
            if (energyInfo.count + energy < energyInfo.count_limit)
            {
                ShooterData.Instance.UpdateItemInfo("Inner", energyInfo, energy, true, true);
                
                // The next due time advances from the old due time rather than from now, so
                // leftover minutes carry over: due 12:00 with 3 units gives 12:30.
                NewEnergyTime(bgTimerItem.time.AddMinutes(10 * energy));
            }
            else if (energyInfo.count > energyInfo.count_limit)
            {
                BgTimer.Instance.Remove(bgTimerItem);
            }
            else
            {
                ShooterData.Instance.UpdateItemInfo("Inner", energyInfo, energy, true, true);
                BgTimer.Instance.Remove(bgTimerItem);
            }

            Platform.ClearNotification();
        }
    }

    void NewEnergyTime()
    {
        NewEnergyTime(DateTime.UtcNow.AddMinutes(10));
    }

    private void NewEnergyTime(DateTime time)
    {
        BgTimer.BgTimerItem item = new BgTimer.BgTimerItem();
        item.session = ENERGY;
        item.time = time;
        BgTimer.Instance.Add(item);
    }
}
