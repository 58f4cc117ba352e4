/*
 * Binds reward entries to rows and plays a particle effect on them. Each row shows the rewarded
 * item's icon and an "x" count, and can show a quality background. Spark runs once the chest
 * animation has finished.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using Jalrinor.Cs;

public class ChestRewardAdapter : AbsListAdapter<RewardInfo>
{
    public bool showQuality = true;
    public override void ResetView(int index, GameObject view)
    {
        RewardInfo rewardInfo = GetItem(index);
        ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo.ItemInfo_ID);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "chestreward1_dialog_reward_icon"), itemInfo.icon);
        // A rewardCount of 5 shows as "x5".
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "chestreward1_dialog_reward_count"), "x" + rewardInfo.rewardCount);     
        // When showQuality is false, the background sprite is not set here, so it keeps whatever
        // icon it already had.
        if (showQuality)
        {
            if (rewardInfo.quality)
            {
                NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "chestreward1_dialog_reward_bg1"), "UI/All0.light_02");
            }
            else
            {
                NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "chestreward1_dialog_reward_bg1"), "UI/All0.light_03");
            }
        }
    }

    public void Spark()
    {
        // Submits one particle task for each bound view, anchored on that view's UIAnchor.
        for (int i = 0; i < views.Count; i++)
        {
            Singleton<TaskManager>.Instance.Submit(new UIParticleTask(views[i].GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
        }
    }
}
