/*
 * Lists PVP rewards as icon and "x" count rows, and Spark plays a halo particle on each current
 * row view through the task manager.
 */
using Jalrinor.UI;
using com.veltevia.gameserver.shooter;
using Jalrinor.Cs;
using Jalrinor.Tasks;
using UnityEngine;

public class PvpRewardedAdapter : AbsListAdapter<ShooterResponse.Types.Reward>
{
	public override void ResetView(int index, GameObject view)
    {
        ShooterResponse.Types.Reward r = GetItem(index);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "chestreward1_dialog_reward_icon"), r.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "chestreward1_dialog_reward_count"), "x"+r.ItemCount);
    }

    public void Spark()
    {
        for(int i = 0 ; i < views.Count ; i++)
        {
            // One UIParticleTask per view, anchored to that view's UIAnchor.
            Singleton<TaskManager>.Instance.Submit(new UIParticleTask(views[i].GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
        }
    }
}
