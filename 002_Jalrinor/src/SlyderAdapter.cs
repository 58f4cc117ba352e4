/*
 * Drives a lottery wheel with three kinds of spin: a paid spin bought through BuyItemInfo, a daily
 * free spin counted by a free-roll item, and a collection spin that costs one of each of four
 * collection items. Each spin refreshes the labels and shows the "slyder_black" overlay. Roll then
 * picks a weighted reward, credits it at once and asks UISlyder to animate to its slot. When the
 * animation finishes, the callback hides the overlay, refreshes again and opens a reward dialog.
 * UpdateInfo reloads the cached ItemInfo fields that both the button tints and the spin handlers
 * read, and Update shows the time left on the free-roll timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Events;
using Jalrinor.Tasks;

public class SlyderAdapter : MonoBehaviour
{
    /// <summary>
    /// Icon and "owned/needed" label for one of the four collection items.
    /// </summary>
    [System.Serializable]
    public class CollectionRollView
    {
        public UISprite icon;
        public UILabel label;
    }
    /// <summary>
    /// Icon and name for one reward slot on the wheel.
    /// </summary>
    [System.Serializable]
    public class RewardView
    {
        public UISprite icon;
        public UILabel label;
    }

    public UISprite payIcon;
    public UILabel payLabel;

    public UILabel freeLabel;
    public UILabel freeTime;
    public UILabel freePlay;

    public UILabel collectionPlay;

    public List<CollectionRollView> collectionRollViews;
    public List<RewardView> rewardViews;

    public NGUIClick payRollBtn;
    public NGUIClick freeRollBtn;
    public NGUIClick collectionRollBtn;

    /// <summary>
    /// Cached by UpdateInfo and read by the click handlers, so UpdateInfo must have run, as Start
    /// does, before any spin.
    /// </summary>
    private ItemInfo freeRoll;
    private ItemInfo payRoll;
    private ItemInfo payRollPrice;
    /// <summary>
    /// Indexed 0 to 3 throughout, so it and collectionRollViews need at least four entries.
    /// </summary>
    private List<ItemInfo> collectionRoll;

    /// <summary>
    /// True from the start of Roll until OnFinish; it is set only in those two places.
    /// </summary>
    public bool isRunning;

    void Start()
    {
        // The timer handler is the OnFreeRoll overload that takes a BgTimerItem; OnDestroy removes
        // the same delegate.
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnFreeRoll);
        UpdateInfo();
        payRollBtn.onClick += new NGUIClick.OnClick(OnPayRoll);
        freeRollBtn.onClick += new NGUIClick.OnClick(OnFreeRoll);
        collectionRollBtn.onClick += new NGUIClick.OnClick(OnCollectionRoll);
        // The wheel labels come from RewardKey_03, while free and collection spins draw from
        // RewardKey_04 and RewardKey_05. rewardViews needs at least as many entries as this list.
        List<RewardInfo> rewardInfos = ShooterData.Instance.GetRewardInfos("RewardKey_03");
        for (int i = 0; i < rewardInfos.Count; i++)
        {
            UpdateReward(rewardViews[i], rewardInfos[i]);
        }
    }

    private TimeSpan ts;

    void Update()
    {
        // The countdown shows only while FreeRollManager holds an item whose session is
        // "FREE_ROLL"; otherwise the label is cleared.
        if (SingletonScript<FreeRollManager>.Instance.item != null && SingletonScript<FreeRollManager>.Instance.item.session.Equals("FREE_ROLL"))
        {
            ts = SingletonScript<FreeRollManager>.Instance.item.time - DateTime.UtcNow;
            // Rebuilding the TimeSpan from hours, minutes and seconds drops days and fractions, so
            // 1 day 2:03:04.5 displays as "02:03:04".
            ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            freeTime.text = ts.ToString();
        }
        else
        {
            freeTime.text = null;
        }
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnFreeRoll);
    }

    private bool IsFreeRollAvailable()
    {
        if (freeRoll == null)
            return false;
        return freeRoll.count >= 1;
    }

    /// <summary>
    /// Needs at least one of each of the four collection items, the same check OnCollectionRoll
    /// repeats before deducting.
    /// </summary>
    private bool IsCollectionRollAvailable()
    {
        if (collectionRoll == null)
            return false;
        return collectionRoll[0].count >= 1 && collectionRoll[1].count >= 1 && collectionRoll[2].count >= 1 && collectionRoll[3].count >= 1;
    }

    /// <summary>
    /// Reacts only to the FREE_ROLL timer and waits 0.5 s before reloading the counts.
    /// </summary>
    private void OnFreeRoll(BgTimer.BgTimerItem bgTimerItem)
    {
        if ("FREE_ROLL".Equals(bgTimerItem.session))
        {
            SingletonScript<Handler>.Instance.HandleDelay((message) =>
                {
                    UpdateInfo();
                }, 0.5f);
        }
    }

    private void UpdateInfo()
    {
        freeRoll = ShooterData.Instance.GetFreeRoll();
        payRoll = ShooterData.Instance.GetGoldRoll();
        
        payRollPrice = ShooterData.Instance.GetItemInfo(payRoll.price);
        collectionRoll = ShooterData.Instance.GetCollectionRoll();

        NGUIRes.SetIcon(payIcon, payRollPrice.icon, true);
        NGUIRes.SetText(payLabel, payRoll.price_count.ToString());
        // Shows the current number of free spins, for example "Free Daily Spin x1".
        freeLabel.text = string.Format("Free Daily Spin x{0}", freeRoll.count);

        // Each collection item costs exactly one per spin.
        UpdateCollectionRoll(collectionRollViews[0], collectionRoll[0], 1);
        UpdateCollectionRoll(collectionRollViews[1], collectionRoll[1], 1);
        UpdateCollectionRoll(collectionRollViews[2], collectionRoll[2], 1);
        UpdateCollectionRoll(collectionRollViews[3], collectionRoll[3], 1);

        // Available spins get a white label and button with the scale tween running; unavailable
        // spins are greyed and the tween is stopped.
        if (IsFreeRollAvailable())
        {
            freePlay.GetComponent<TweenScale>().enabled = true;
            freePlay.color = Color.white;
            freeRollBtn.GetComponent<UISprite>().color = Color.white;
        }
        else
        { 
            freePlay.GetComponent<TweenScale>().enabled = false;
            freePlay.color = Color.gray;
            freeRollBtn.GetComponent<UISprite>().color = Color.gray;
        }

        if (IsCollectionRollAvailable())
        {
            collectionPlay.GetComponent<TweenScale>().enabled = true;
            collectionPlay.color = Color.white;
            collectionRollBtn.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            collectionPlay.GetComponent<TweenScale>().enabled = false;
            collectionPlay.color = Color.gray;
            collectionRollBtn.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Shows "count/cost" and turns it red when short, so 0 owned against a cost of 1 shows a red
    /// "0/1".
    /// </summary>
    private void UpdateCollectionRoll(CollectionRollView collectionRollView, ItemInfo itemInfo, int cost)
    {
        NGUIRes.SetIcon(collectionRollView.icon, itemInfo.icon, true);
        NGUIRes.SetText(collectionRollView.label, itemInfo.count + "/" + cost);
        NGUIRes.SetColor(collectionRollView.label, cost > itemInfo.count ? Color.red : Color.white);
    }

    private void UpdateReward(RewardView rewardView, RewardInfo rewardInfo)
    {
        ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo.ItemInfo_ID);
        NGUIRes.SetIcon(rewardView.icon, itemInfo.icon, true);
        NGUIRes.SetText(rewardView.label, rewardInfo.name);
    }

    /// <summary>
    /// The spin proceeds from inside BuyItemInfo's callback, so the wheel starts only when that
    /// callback runs.
    /// </summary>
    private void OnPayRoll(GameObject go, object obj)
    {
        ShooterData.Instance.BuyItemInfo(payRoll, 1, (itemInfo) =>
        {
            UpdateInfo();
            OnStart();
            Roll("RewardKey_03");
            Singleton<FlurryLogger>.Instance.Lottery("Lottery Pay");
        }, null);
    }

    /// <summary>
    /// Spends one free spin. When the last one is used (count 1), FreeRollManager.Trigger is called
    /// first. The count is lowered by UpdateItemInfo with -1 only after Roll, so the label catches
    /// up when OnFinish calls UpdateInfo.
    /// </summary>
    private void OnFreeRoll(GameObject go, object obj)
    {
        if (freeRoll.count > 0)
        {
            if (freeRoll.count == 1)
            {
                SingletonScript<FreeRollManager>.Instance.Trigger();
            }
            UpdateInfo();
            OnStart();
            Roll("RewardKey_04");
            ShooterData.Instance.UpdateItemInfo("Lottery", freeRoll, -1, true, true);
            Singleton<FlurryLogger>.Instance.Lottery("Lottery Free");
        }
    }

    /// <summary>
    /// Lowers each of the four counts on the cached objects, then saves each with an amount of 0.
    /// </summary>
    private void OnCollectionRoll(GameObject go, object obj)
    {
        if (collectionRoll[0].count >= 1 && collectionRoll[1].count >= 1 && collectionRoll[2].count >= 1 && collectionRoll[3].count >= 1)
        {
            collectionRoll[0].count -= 1;
            collectionRoll[1].count -= 1;
            collectionRoll[2].count -= 1;
            collectionRoll[3].count -= 1;
            ShooterData.Instance.UpdateItemInfo("Lottery", collectionRoll[0], 0, true, true);
            ShooterData.Instance.UpdateItemInfo("Lottery", collectionRoll[1], 0, true, true);
            ShooterData.Instance.UpdateItemInfo("Lottery", collectionRoll[2], 0, true, true);
            ShooterData.Instance.UpdateItemInfo("Lottery", collectionRoll[3], 0, true, true);
            UpdateInfo();
            OnStart();
            Roll("RewardKey_05");
            Singleton<FlurryLogger>.Instance.Lottery("Lottery Collection");
        }
    }

    private void OnStart()
    {
        // The overlay is shown for the length of the spin animation.
        GameObject blackGo = GameObjectPool.Instance.Find("slyder_black");
        blackGo.SetActiveRecursively(true);
    }

    private void OnFinish()
    {
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_lottery");
        
        isRunning = false;
        GameObject blackGo = GameObjectPool.Instance.Find("slyder_black");
        blackGo.SetActiveRecursively(false);
        UpdateInfo();
    }

    /// <summary>
    /// The reward is already credited inside Random before the wheel moves, so the dialog only
    /// displays it. st_lottery_spin is counted immediately, not when the animation ends.
    /// </summary>
    private void Roll(string rewardKey)
    {
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_lottery", false);
        isRunning = true;
        RewardInfo rewardInfo = null;
        // The returned index is the wheel slot that UISlyder.Goto animates to.
        int index = Random(rewardKey, out rewardInfo);
        GameObjectPool.Instance.FindComponent<UISlyder>("UISlyder").Goto(index, () =>
        {
            OnFinish();
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", false);
            // rewardInfo was filled by Random through the out parameter and is read here when the
            // animation finishes.
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo.ItemInfo_ID);
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_REWARD", new TipsDialog.Message(string.Empty, "Lottery Reward", "+" + rewardInfo.rewardCount, "COLLECT", itemInfo.icon, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + rewardInfo.rewardCount, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();
            }, delegate
            {
                SingletonScript<UIBallon>.Instance.Show(GameObjectPool.Instance.FindComponent<UIAnchor>("reward_dialog_btn01"), itemInfo.icon, "+" + rewardInfo.rewardCount, new Vector2(0, 0.1f), new Vector2(0, 0), 0.75f);
                SingletonScript<ShooterUIManager>.Instance.Last();

            }));
        });

        Singleton<GameContext>.Instance.st_lottery_spin += 1;
    }

    /// <summary>
    /// Weighted draw from the list for rewardKey. The first entry's `sample` sets the mode. A
    /// positive value draws that many times with replacement, scanning from the front. A negative
    /// value draws |sample| times without replacement, scanning from the back, removing each pick
    /// and shrinking preSum. With zero, nothing is picked: rewardInfo stays null and the index is
    /// 0. Every picked reward is credited, and index and rewardInfo describe the last pick.
    /// </summary>
    private int Random(string rewardKey, out RewardInfo rewardInfo)
    {
        int index = 0;
        rewardInfo = null;
        List<RewardInfo> rewardInfos = ShooterData.Instance.GetRewardInfos(rewardKey);

        List<RewardInfo> tmpRewardInfos = new List<RewardInfo>();

        int weightSum = 0;
        // Fixed at 1, so the outer loop runs once.
        int count = 1;
        for (int i = 0; i < rewardInfos.Count; i++)
        {
            weightSum += rewardInfos[i].weight;
        }
        for (int j = 0; j < count; j++)
        {
            int preSum = weightSum;
            int sample = rewardInfos[0].sample;
            if (sample > 0)
            {
                for (int c = 0; c < sample; c++)
                {
                    // Range(int, int) excludes its upper bound, so the value lies in 0..preSum-1.
                    // With weights 50, 30, 20 and a value of 65, the scan subtracts 50 to get 15,
                    // and weight 30 is greater than 15, so index 1 is picked.
                    int rand1 = UnityEngine.Random.Range(0, preSum);

                    for (int i = 0; i < rewardInfos.Count; i++)
                    {
                        RewardInfo ri = rewardInfos[i];
                        if (ri.weight <= rand1)
                        {
                            rand1 -= ri.weight;
                        }
                        else
                        {
                            index = i;
                            rewardInfo = ri;
                            tmpRewardInfos.Add(ri);
                            break;
                        }
                    }
                }
            }
            else if (sample < 0)
            {
                for (int c = 0; c > sample; c--)
                {
                    int rand2 = UnityEngine.Random.Range(0, preSum);

                    // The backward scan with weights 50, 30, 20 and a value of 25 subtracts 20 to
                    // get 5 and then picks index 1. The index is the entry's position in the list
                    // at that moment, which shrinks with each removal.
                    for (int i = rewardInfos.Count - 1; i >= 0; i--)
                    {
                        RewardInfo ri = rewardInfos[i];
                        if (ri.weight <= rand2)
                        {
                            rand2 -= ri.weight;
                        }
                        else
                        {
                            index = i;
                            rewardInfo = ri;
                            tmpRewardInfos.Add(ri);
                            rewardInfos.Remove(ri);
                            preSum -= ri.weight;
                            break;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < tmpRewardInfos.Count; i++)
        {
            RewardInfo ri = tmpRewardInfos[i];
            // The upper bound is exclusive, so min 10 and max 20 give 10 to 19. The final argument
            // is false only for "item03".
            ri.rewardCount = UnityEngine.Random.Range(ri.min, ri.max);
            ShooterData.Instance.UpdateItemInfo("Lottery", ri.ItemInfo_ID, ri.rewardCount, true, !ri.ItemInfo_ID.Equals("item03"));
        }

        return index;
    }

}
