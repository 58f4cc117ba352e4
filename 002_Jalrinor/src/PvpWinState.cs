/*
 * Shows the PvP victory panel. It marks the game as won, fills in the player's name, rank icon and
 * a fixed result text, and lays out three reward slots from the enemy's reward list. A reward
 * whose item id contains "PVP" is expanded through ShooterData.Reward, and the first resulting
 * item is shown. Other rewards show their own icon and count. Afterwards, rewards that are not
 * PVP, medal or score are written to the item store on a ThreadHandler run without notification.
 */
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Cs;
using Jalrinor.Excel;

/// <summary>
/// 玩家胜利State
/// </summary>
public class PvpWinState : AbsShooterPanelCoroutineUIState
{
	public PvpWinState() {
	
	}

    public override void Reset(AbsUIState fromState, params object[] messages)
    {
    }

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
        Singleton<GameContext>.Instance.og_win = true;

        GameObjectPool.Instance.Find("pvpwin_01panel").SetActiveRecursively(true);

        var param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        IsAvailable = true;

        // Entries 0, 1 and 2 are read, and each ItemId is dereferenced below.
        var r1 = param.enemyInfo.Rewards.GetReward(0);
        var r2 = param.enemyInfo.Rewards.GetReward(1);
        var r3 = param.enemyInfo.Rewards.GetReward(2);

        // These stay null unless the reward is a PVP one; null is what sends a slot to the
        // plain-reward or hidden branch.
        var rewardInfo1 = default(List<RewardInfo>);
        var rewardInfo2 = default(List<RewardInfo>);
        var rewardInfo3 = default(List<RewardInfo>);

        if (r1.ItemId.Contains("PVP"))
        {
            // Only the first entry of the returned list is displayed, so any further entries do
            // not appear in the slot.
            rewardInfo1 = ShooterData.Instance.Reward(r1.ItemId, 1, true);
        }

        if (r2.ItemId.Contains("PVP"))
        {
            rewardInfo2 = ShooterData.Instance.Reward(r2.ItemId, 1, true);
        }

        if (r3.ItemId.Contains("PVP"))
        {
            rewardInfo3 = ShooterData.Instance.Reward(r3.ItemId, 1, true);
        }

        var icon = GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_icon"); // 兵衔
        var name = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_name"); // 名字
        var rank = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_rank"); // 结果 

        name.text = param.playerInfo.Name;

        // The result text is a fixed English literal.
        rank.text = "You Win!";

        NGUIRes.SetIcon(icon, ShooterData.GetMilitaryIcon(param.playerInfo.Rank));

        // Slot rule by example: a PVP id whose expansion yields a reward with rewardCount 5 shows
        // that item's icon and "5". A non-PVP id with ItemCount 200 shows r1.ItemIcon and "200". A
        // PVP id whose expansion is null or empty hides both the sprite and the label.
        if (rewardInfo1 != null && rewardInfo1.Count > 0)
        {
            var itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo1[0].ItemInfo_ID);

            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01"), itemInfo.icon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01"), rewardInfo1[0].rewardCount.ToString()); 
            // The components are enabled explicitly because a previous showing of the pooled panel
            // may have disabled them in the last branch.
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01").enabled = true;
        }
        else if (!r1.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01"), r1.ItemIcon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01"), r1.ItemCount.ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01").enabled = true;
        }
        else
        {
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01").enabled = false;
        }

        // The second slot follows the same three-way rule with r2 and the _02 widgets.
        if (rewardInfo2!= null && rewardInfo2.Count > 0)
        {
            var itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo2[0].ItemInfo_ID);

            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02"), itemInfo.icon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02"), rewardInfo2[0].rewardCount.ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02").enabled = true;
        }
        else if (!r2.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02"), r2.ItemIcon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02"), r2.ItemCount.ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02").enabled = true;
        }
        else
        {
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02").enabled = false;
        }

        // The third slot follows the same rule with r3 and the _03 widgets.
        if (rewardInfo3 != null && rewardInfo3.Count > 0)
        {
            var itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo3[0].ItemInfo_ID);

            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03"), itemInfo.icon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03"), rewardInfo3[0].rewardCount.ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03").enabled = true;
        }
        else if (!r3.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03"), r3.ItemIcon);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03"), r3.ItemCount.ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03").enabled = true;
        }
        else
        {
            GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03").enabled = false;
        }

        // The lambda captures r1 to r3 as fetched above and grants each qualifying reward under
        // "Mission" with notify set to false.
        SingletonScript<ThreadHandler>.Instance.Run(() =>
        {
            // A medal or score reward is still shown in its slot by the branch above, but it is
            // not granted here.
            if (!"medal".Equals(r1.ItemId) && !"score".Equals(r1.ItemId) && !r1.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", r1.ItemId, r1.ItemCount, notify: false);
            }

            if (!"medal".Equals(r2.ItemId) && !"score".Equals(r2.ItemId) && !r2.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", r2.ItemId, r2.ItemCount, notify: false);
            }

            if (!"medal".Equals(r3.ItemId) && !"score".Equals(r3.ItemId) && !r3.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", r3.ItemId, r3.ItemCount, notify: false);
            }
        });

        // Yields once; the background grant may still be running when this coroutine finishes.
        yield return null;
	}

	public override string Key()
	{
        return "STATE_PVP_WIN";
	}

	public override AbsUIState LastState
	{
		// Returns null, unlike PauseState and PlayingState, which name each other.
		get { return null; }
	}

    public override string GoName()
    {
        return "pvpwin_01panel";
    }
}
