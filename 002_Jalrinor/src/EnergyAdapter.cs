/*
 * Shows the energy count as "count/limit". While a background timer named ENERGY exists and energy
 * is below its limit, it also shows a countdown to that timer. Reset chooses between the plain
 * label and the label-with-timer layout. It runs at start, on any BgTimerItem event, and 0.3
 * seconds after an ItemInfo event for item03. Update redraws the countdown every frame from the
 * cached timer item.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Jalrinor.UI;

public class EnergyAdapter : MonoBehaviour
{
    public UILabel count;
    public UILabel countWithTime;
    public UILabel time;
    BgTimer.BgTimerItem item;
    TimeSpan ts;

	void Start ()
    {
        Reset();
        EventManager.Instance.Register<ItemInfo>(OnEnergy);
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
	}

    void OnDestroy()
    {
        EventManager.Instance.Unregister<ItemInfo>(OnEnergy);
        EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
    }

    void OnEnergy(ItemInfo itemInfo)
    {
        if(itemInfo.ID.Equals("item03"))
        {
            SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
            {
                Reset();
            }, 0.3f);

        }
    }

    public void Reset()
    {
        var info = ShooterData.Instance.GetEnergyInfo();
        item = SingletonScript<BgTimer>.Instance.GetItem("ENERGY");
        // Both branches write the same text into both labels and differ only in which ones are
        // enabled, so either layout is already filled when it is switched on.
        if(item != null && info.count < info.count_limit)
        {
            count.text = info.count + "/" + info.count_limit;
            countWithTime.text = count.text;
            count.enabled = false;
            countWithTime.enabled = true;
            time.enabled = true;
        }
        else
        {
            count.text = info.count + "/" + info.count_limit;
            countWithTime.text = count.text;
            count.enabled = true;
            countWithTime.enabled = false;
            time.enabled = false;
        }
    }

    void Update()
    {
        // item stays cached even when energy is full, so the countdown text keeps being written
        // while the time label is hidden.
        if(item != null)
        {
            ts = item.time - DateTime.UtcNow;
            // Rebuilding the span from Hours, Minutes and Seconds drops the days and fractions, so
            // ToString prints hh:mm:ss. For example, 1 day 2:03:04.5 becomes 02:03:04.
            ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            time.text = ts.ToString();
        }
    }

    void OnTimer(BgTimer.BgTimerItem item)
    {
        Reset();
    }
}
