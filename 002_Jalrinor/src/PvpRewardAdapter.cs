/*
 * Shows the PVP reward tiers sorted by rank band and a countdown to the end of the reward period,
 * and asks the server for fresh user data once that time passes. Reset stores the tiers with the
 * server's start, end and current times and the local clock reading at that moment; Update
 * extrapolates server time from those every frame. The send flag lets the refresh request go out
 * once per received period.
 */
using com.veltevia.gameserver.shooter;
using Jalrinor.Cs;
using System.Linq;
using System;
using Jalrinor.UI;
using UnityEngine;

public class PvpRewardAdapter : AbsUITableListAdapter<ShooterResponse.Types.RewardInfo>
{
    /// <summary>
    /// Server times from the reward info, compared in Update against local elapsed seconds
    /// multiplied by 1000.
    /// </summary>
    public long startTime = 0;
    public long endTime = 0;
    public long serverCurrentTime = 0;
    /// <summary>
    /// Time.realtimeSinceStartup when the last reward info arrived.
    /// </summary>
    public float tmpTime = 0;

    public UILabel timeLeft;

    void Start()
    {
        ShooterClientPool.Instance.onRecv += OnRecv;
    }

    void OnDestroy()
    {
        ShooterClientPool.Instance.onRecv -= OnRecv;
    }

    /// <summary>
    /// Set once the end time has been handled; cleared by Reset so a new period can trigger it
    /// again.
    /// </summary>
    bool send = false;

    void Update()
    {
        // Estimated server time: the cast truncates elapsed seconds before multiplying, so 2.7 s
        // since the last response adds 2000, not 2700.
        long time = serverCurrentTime + (long)(Time.realtimeSinceStartup - tmpTime) * 1000;

        timeLeft.text = string.Format("ENDS IN: {0}", StringUtils.ToCountDown(endTime, time));

        // send is set even when the panel is inactive, so in that case no request goes out until a
        // new reward info clears the flag.
        if (time >= endTime && !send)
        {
            send = true;
            if (GameObjectPool.Instance.Find("pvppanel").gameObject.active)
            {
                Action<ShooterResponse> action = (response) => {
                    ShooterUIManager.Instance.Next("STATE_PVP");
                    MainUIHandler.CheckReward(response);
                };
                // Shows the network state while AddOrUpdateUser runs; the callback returns to
                // STATE_PVP and passes the response to MainUIHandler.CheckReward.
                ShooterUIManager.Instance.Next( "STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(null), action);
            }
        }
    }

    public void Reset(ShooterResponse response)
    {
        if (response == null)
        {
            return;
        }
        if (response.Code == ShooterResponseCode.RESPONSE_RESULT_GET_REWARD_INFO ||
            response.Code == ShooterResponseCode.RESPONSE_RESULT_GET_RANK ||
            response.Code == ShooterResponseCode.RESPONSE_RESULT_LOGIN ||
            response.Code == ShooterResponseCode.RESPONSE_RESULT_TOP9_MONTH)
        {
            Items = response.RewardInfos.RewardInfoList.ToList();
            Comparison<ShooterResponse.Types.RewardInfo> sort = (r1, r2) =>
            {
                // Ascending by RankMax; the subtraction gives the sign, e.g. 10 - 50 = -40 puts
                // the 10 tier first.
                return r1.RankMax - r2.RankMax;
            };
            Items.Sort(sort);
            startTime = response.RewardInfos.StartTime;
            endTime = response.RewardInfos.EndTime;
            serverCurrentTime = response.RewardInfos.CurrentTime;
            // The local clock is read together with the server time so Update can extrapolate from
            // this moment.
            tmpTime = Time.realtimeSinceStartup;

            send = false;
            Reset();
            uiTable.Reposition();
            // The rebuilt views are hidden unless the prize screen is the current state.
            if (ShooterUIManager.Instance.currentStateName != "STATE_PVP_PRIZE")
            {
                for(int i = 0 ; i < views.Count; i++ )
                {
                    views[i].SetActiveRecursively(false);
                }
            }
        }
    }

    public override void ResetView(int index, GameObject view)
    {
        ShooterResponse.Types.RewardInfo r = GetItem(index);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_label01/weeklyprize_01_txt02"), r.Title);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_prizetxt01"), r.Contents);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_enemyicon1"), r.Icon, true);
        
        // Each tier shows three reward slots, read at indices 0 to 2.
        ShooterResponse.Types.Reward reward1 = r.Rewards.GetReward(0);
        ShooterResponse.Types.Reward reward2 = r.Rewards.GetReward(1);
        ShooterResponse.Types.Reward reward3 = r.Rewards.GetReward(2);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof01/weeklyprize_01_prize01"), reward1.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof01/weeklyprize_01_prizenub01"), reward1.ItemCount.ToString());
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof02/weeklyprize_01_prize01"), reward2.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof02/weeklyprize_01_prizenub01"), reward2.ItemCount.ToString());
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof03/weeklyprize_01_prize01"), reward3.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof03/weeklyprize_01_prizenub01"), reward3.ItemCount.ToString());
    }

    void OnRecv(ShooterResponse response)
    {
        Reset(response);
    }
}
