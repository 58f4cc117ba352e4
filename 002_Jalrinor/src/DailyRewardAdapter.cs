/*
 * Fills a list of daily-reward rows from the DailyRewardInfo table and lets the player claim the
 * current day. Start loads every row into Items. ResetView is called per row with its index; it
 * shows the row's name, count and two icons, then picks which sprites and labels are visible from
 * ShooterDailyBonus's state for that same index. Only a Rewardable row wires its claim button,
 * storing the index in the click's obj. OnReward uses that index to claim the day, redraw the list
 * through Reset and play a halo particle on the pressed button.
 */
using System;
using Jalrinor.Achievements;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class DailyRewardAdapter : AbsListAdapter<DailyRewardInfo>
{
    public GameObject btnGo;

    void Start()
    {
        // The row index is also the day index given to GetDailyState and Reward, so the row order
        // in the table is the day order.
        Items = ShooterData.Instance.SelectAll<DailyRewardInfo>();
    }

    public override void ResetView(int index, GameObject view)
    {
        var info = GetItem(index);
        if (info != null)
        {
            GetViewComponent<UILabel>(view, "dailyreward_01_txt102").text = info.name;
            GetViewComponent<UILabel>(view, "dailyreward_01_nub12").text = "X" + info.reward_count;
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "dailyreward_01_item01"), info.icon, true);
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "dailyreward_01_item02"), info.icon2, true);
            // Each state shows one combination. Rewardable shows btn01 and txt103. UnAvailable
            // shows btn02 and txt102, the label that holds info.name. Rewarded shows the item03
            // mark, btn02 and txt104. So the name is visible only while a day is unavailable.
            switch(ShooterDailyBonus.Instance.GetDailyState(index)) {
                case AbsDailyBonusEvent.DailyState.Rewardable:
                    GetViewComponent<UISprite>(view, "dailyreward_01_item03").enabled = false;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn01").enabled = true;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn02").enabled = false;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt102").enabled = false;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt103").enabled = true;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt104").enabled = false;
                    NGUIClick clk = GetViewComponent<NGUIClick>(view, "dailyreward_01_btn01");
                    // Clearing first keeps repeated ResetView calls on the same view, such as the
                    // redraw after a claim, from stacking several OnReward handlers on one button.
                    clk.ClearListener();
                    clk.obj = index;
                    clk.onClick += OnReward;
                    break;
                case AbsDailyBonusEvent.DailyState.UnAvailable:
                    GetViewComponent<UISprite>(view, "dailyreward_01_item03").enabled = false;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn01").enabled = false;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn02").enabled = true;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt102").enabled = true;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt103").enabled = false;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt104").enabled = false;
                    break;
                case AbsDailyBonusEvent.DailyState.Rewarded:
                    GetViewComponent<UISprite>(view, "dailyreward_01_item03").enabled = true;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn01").enabled = false;
                    GetViewComponent<UISprite>(view, "dailyreward_01_btn02").enabled = true;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt102").enabled = false;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt103").enabled = false;
                    GetViewComponent<UILabel>(view, "dailyreward_01_txt104").enabled = true;
                    break;
            }
        }
    }

    void OnReward(UnityEngine.GameObject go, System.Object obj)
    {
        // btnGo keeps the most recently pressed claim button in a public field.
        btnGo = go;
        int index = (int)obj;
        DailyRewardInfo info = GetItem(index);
        // The claim comes before Reset so that the redraw reads the day's new state.
        ShooterDailyBonus.Instance.Reward(index);
        Reset();
        Singleton<TaskManager>.Instance.Submit(new UIParticleTask(go.GetComponent<UIAnchor>(), "UIHalo103Loader", 1f));
    }
}
