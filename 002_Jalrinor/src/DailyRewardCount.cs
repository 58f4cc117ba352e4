/*
 * Shows a badge with the number of claimable daily-reward days, and hides both the sprite and the
 * label when that number is zero. Awake checks the count once at startup only when the tutorial
 * flags allow it, the main UI state is active and the bonus is available. After that, every posted
 * DailyRewardInfo event re-runs Check until OnDestroy unregisters the handler.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;

public class DailyRewardCount : MonoBehaviour
{
    public UISprite us;
    public UILabel text;

    void Awake()
    {
        // The startup check passes when both the upgrade and mission tutorial flags are set, or
        // when tutorials_all is false.
        if((GameContext.Instance.tutorials_upgrade && GameContext.Instance.tutorials_mission) || !GameContext.Instance.tutorials_all) {
            if("STATE_MAIN".Equals(SingletonScript<ShooterUIManager>.Instance.currentState))
            {
                if(ShooterDailyBonus.Instance.IsAvailable())
                {
                    Check();
                }
            }
        }
        EventManager.Instance.Register<DailyRewardInfo>(OnDailyReward);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<DailyRewardInfo>(OnDailyReward);
    }

    void OnDailyReward(DailyRewardInfo achievementInfo)
    {
        Check();
    }

    public void Check()
    {
        int count = ShooterDailyBonus.Instance.GetAvailableDayCount();
        // For example, 3 claimable days shows the text "3"; a count of 0 or less hides the badge.
        if(count > 0)
        {
            us.enabled = true;
            text.enabled = true;
            text.text = count.ToString();
        }
        else
        {
            us.enabled = false;
            text.enabled = false;
        }
    }
}
