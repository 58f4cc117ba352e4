/*
 * Shows a badge with the number of free_roll items, and hides it when that count is zero or less.
 * Awake draws the badge from the stored free_roll record, then listens for ItemInfo events and
 * ignores any whose ID is not free_roll. OnDestroy removes that listener.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;

public class LotteryCount : MonoBehaviour
{
    public UISprite us;
    public UILabel text;

    void Awake()
    {
        OnItemUpdate(ShooterData.Instance.GetItemInfo("free_roll"));
        EventManager.Instance.Register<ItemInfo>(OnItemUpdate);
    }
    void OnDestroy()
    {
        EventManager.Instance.Unregister<ItemInfo>(OnItemUpdate);
    }
    void OnItemUpdate(ItemInfo itemInfo)
    {
        // A null record, or any other item's update, leaves the badge as it was.
        if(itemInfo != null && "free_roll".Equals(itemInfo.ID))
        {
            if(itemInfo.count > 0)
            {
                us.enabled = true;
                text.enabled = true;
                text.text = itemInfo.count.ToString();
            }
            else
            {
                us.enabled = false;
                text.enabled = false;
            }
        }
    }
}
