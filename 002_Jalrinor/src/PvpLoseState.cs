/*
 * Shows the PVP defeat panel. On entry it records the loss in the game context, fills in the
 * player's name and rank icon, and shows each of the enemy's first three rewards at half value.
 * Slots whose item is medal, score or a PVP item are hidden. The same filter then decides which
 * halved rewards are credited, inside a delegate passed to ThreadHandler. Finally the panel's
 * anchor and fade tweens restart. Reset does nothing here and LastState is always null.
 */
using System.Collections;

public class PvpLoseState : AbsShooterPanelCoroutineUIState
{
    public PvpLoseState() : base()
    {
    }

    /// <summary>
    /// Empty override, so any reset work for this state happens in Usurp.
    /// </summary>
    public override void Reset(Jalrinor.UI.AbsUIState fromState, params object[] messages)
    {
    }

    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        // og_win is cleared and tmp_failed incremented on every entry, so each entry counts one
        // more loss.
        Jalrinor.Cs.Singleton<global::GameContext>.Instance.og_win = false;
        Jalrinor.Cs.Singleton<global::GameContext>.Instance.tmp_failed = Jalrinor.Cs.Singleton<global::GameContext>.Instance.tmp_failed + 1;
        GameObjectPool.Instance.Find("pvplose_01panel").SetActiveRecursively(true);
        // Battle data comes from the ShooterPlaying scene parameters; the enemy's reward list
        // supplies the consolation amounts.
        PlayingSceneParam playParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        ((Jalrinor.UI.AbsUIState)this).IsAvailable = true;

        // Indexes 0 to 2 are read unconditionally, so the enemy's reward list needs at least three
        // entries.
        com.veltevia.gameserver.shooter.ShooterResponse.Types.Reward reward1 = playParam.enemyInfo.Rewards.GetReward(0);
        com.veltevia.gameserver.shooter.ShooterResponse.Types.Reward reward2 = playParam.enemyInfo.Rewards.GetReward(1);
        com.veltevia.gameserver.shooter.ShooterResponse.Types.Reward reward3 = playParam.enemyInfo.Rewards.GetReward(2);

        GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_icon");


        /////<<-----Player Info
        GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_name").text = playParam.playerInfo.Name;
        GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_rank").text = "You Lose!";

        NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_icon"), ShooterData.GetMilitaryIcon(playParam.playerInfo.Rank), true);
        //>>-----Player Info



        if (!"medal".Equals(reward1.ItemId) 
            && !"score".Equals(reward1.ItemId) 
            && !reward1.ItemId.Contains("PVP"))
        {
            // Reached only for ordinary items: "medal" and "score" are excluded by exact id, and
            // any id containing "PVP" is excluded too. Integer division halves the count and
            // rounds down, e.g. 15 shows 7 and 1 shows 0.
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star01"), reward1.ItemIcon, true);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt01"), (reward1.ItemCount / 2).ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star01").enabled = true;
            GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt01").enabled = true;
        }
        else
        {
            // Both widgets are disabled explicitly, so a slot shown on an earlier defeat does not
            // stay visible.
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star01").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt01").enabled = false;
        }

        if (!"medal".Equals(reward2.ItemId)
            && !"score".Equals(reward2.ItemId) 
            && !reward2.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star02"), reward2.ItemIcon, true);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt02"), (reward2.ItemCount / 2).ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star02").enabled = true;
	        GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt02").enabled = true;
        }
        else
        {
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star02").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt02").enabled = false;
        }

        if (!"medal".Equals(reward3.ItemId)
            && !"score".Equals(reward3.ItemId) 
            && !reward3.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star03"), reward3.ItemIcon, true);
            NGUIRes.SetText(GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt03"), (reward3.ItemCount / 2).ToString());
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star03").enabled = true;
	        GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt03").enabled = true;
        }
        else
        {
            GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star03").enabled = false;
            GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt03").enabled = false;
        }
        
        // Crediting repeats the display filter and the halving, so each amount granted matches the
        // number shown in its slot.
        Jalrinor.Cs.SingletonScript<ThreadHandler>.Instance.Run(delegate
        {
            if (!"medal".Equals(reward1.ItemId) 
                && !"score".Equals(reward1.ItemId) 
                && !reward1.ItemId.Contains("PVP"))
            {
                // Credited under "Mission" with both trailing flags false, whereas the level-up
                // grant passes true for both.
                ShooterData.Instance.UpdateItemInfo("Mission", reward1.ItemId, reward1.ItemCount / 2, false, false);
            }
            if (!"medal".Equals(reward2.ItemId) 
                && !"score".Equals(reward2.ItemId) 
                && !reward2.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward2.ItemId, reward2.ItemCount / 2, false, false);
            }
            if (!"medal".Equals(reward3.ItemId) 
                && !"score".Equals(reward3.ItemId) 
                && !reward3.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward3.ItemId, reward3.ItemCount / 2, false, false);
            }
        });

        // Rewinding both tweens before enabling replays the slide and fade from their start on
        // each defeat.
        TweenAnchor ts = GameObjectPool.Instance.FindComponent<TweenAnchor>("lose_01panel");
        TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("lose_01panel");
        ts.ResetToBeginning();
        ts.enabled = true;
        ta.ResetToBeginning();
        ta.enabled = true;
        yield return null;
    }

    public override string Key()
    {
        return "STATE_PVP_LOSE";
    }

    /// <summary>
    /// The getter ignores the base value and always returns null, so this state reports no previous
    /// state to go back to.
    /// </summary>
    public override Jalrinor.UI.AbsUIState LastState
    {
        get
        {
            return null;
        }
    }

    public override string GoName()
    {
        return "pvplose_01panel";
    }
}
