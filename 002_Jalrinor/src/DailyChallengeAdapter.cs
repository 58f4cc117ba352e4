/*
 * Lists today's daily challenges and lets the player claim finished ones. Start loads the
 * challenges, runs Reset, and then deactivates every view. ResetView shows each row in one of
 * three states: rewarded, done but not claimed, or in progress. OnReward claims the reward,
 * rebinds the list, refreshes the two DailyChallengeCount badges found by name, and plays a
 * particle effect and a sound at the button.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Events;
using Jalrinor.Tasks;
using Jalrinor.UI;

public class DailyChallengeAdapter : AbsListAdapter<DailyChallengeInfo>
{
    // Use this for initialization
    void Start()
    {
        this.Items = Singleton<DailyChallengeManager>.Instance.GetTodayChallenges();
        Reset();
        // Every view is deactivated after Reset, so the rows stay hidden until something else
        // activates them.
        for (int i = 0; i < Views.Count; i++)
        {
            Views[i].SetActiveRecursively(false);
        }
    }

    public override void ResetView(int index, GameObject view)
    {
        DailyChallengeInfo info = GetItem(index);
        // A null entry leaves the view exactly as it was.
        if (info != null)
        {
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(info.reward_id);
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "dailychanllenge_01_item01"), itemInfo.icon);
            GetViewComponent<UILabel>(view, "dailychanllenge_01_nub12").text = "X" + info.reward_count;
            GetViewComponent<UILabel>(view, "dailychanllenge_01_txt102").text = info.name;
            GetViewComponent<UILabel>(view, "dailychanllenge_01_txt101").text = info.description;
            // The rewarded state is checked before isDone, so a challenge that is both rewarded
            // and done shows only the claimed text, txt104.
            if (info.is_rewarded)
            {

                GetViewComponent<UIWidget>(view, "dailychanllenge_01_txt103").enabled = false;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_btn01").enabled = false;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_frame09").enabled = false;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_progress01").enabled = false;
                // UILabel derives from UIWidget in NGUI, so if both lookups of txt103 return the
                // same component, the later line decides whether it is enabled.
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt103").enabled = false;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt104").enabled = true;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt105").enabled = false;

            }
            else if (info.isDone)
            {
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_txt103").enabled = true;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_btn01").enabled = true;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_frame09").enabled = false;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_progress01").enabled = false;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt103").enabled = false;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt104").enabled = false;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt105").enabled = true;
            
            }
            else
            {
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_txt103").enabled = true;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_btn01").enabled = false;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_frame09").enabled = true;
                GetViewComponent<UIWidget>(view, "dailychanllenge_01_progress01").enabled = true;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt103").text = info.GetProgressStr();
                // NGUI's fillAmount runs from 0 to 1, so GetProgress sets how much of the bar is
                // filled.
                GetViewComponent<UISprite>(view, "dailychanllenge_01_progress01").fillAmount = info.GetProgress();
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt104").enabled = false;
                GetViewComponent<UILabel>(view, "dailychanllenge_01_txt105").enabled = false;

            }
            // The reward listener is attached in every state; outside the done state, only btn01's
            // widget is disabled.
            NGUIClick click = GetViewComponent<NGUIClick>(view, "dailychanllenge_01_btn01");
            click.ClearListener();
            click.obj = info;
            click.onClick += OnReward;
        }
    }

    /// <summary>
    /// Claims the challenge first and then runs Reset, so the row redraws with its new state before
    /// the badges are checked.
    /// </summary>
    void OnReward(GameObject go, object obj)
    {
        DailyChallengeInfo info = (DailyChallengeInfo)obj;
        info.Reward();
        Reset();
        GameObjectPool.Instance.FindComponent<DailyChallengeCount>("DailyChallengeCount").Check();
        GameObjectPool.Instance.FindComponent<DailyChallengeCount>("DailyChallengeCountReady").Check();
        Singleton<TaskManager>.Instance.Submit(new UIParticleTask(go.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", false);
        Singleton<FlurryLogger>.Instance.DailyChallenge(info.id);
    }
}
