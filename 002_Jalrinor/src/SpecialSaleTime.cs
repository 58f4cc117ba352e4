/*
 * Shows the countdown for the current weapon special sale from WeaponAssembler. Reset must be
 * called to load the sale and show or hide the sprite and label, and Update then writes the time
 * left each frame as hh:mm:ss, with days dropped.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;

public class SpecialSaleTime : MonoBehaviour
{
    public UISprite  us;
    public UILabel ul;
    BgTimer.BgTimerItem item;

    private TimeSpan ts;

    public void Reset()
    {
        item = SingletonScript<WeaponAssembler>.Instance.GetSpecialSale();
        if (item != null)
        {
            us.gameObject.SetActiveRecursively(true);
            ul.gameObject.SetActiveRecursively(true);
        }
        else
        {
            us.gameObject.SetActiveRecursively(false);
            ul.gameObject.SetActiveRecursively(false);
        }
    }

    void Update()
    {
        if (item != null)
        {
            ts = item.time - DateTime.UtcNow;
            ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            ul.text = ts.ToString();
        }
    }
}
