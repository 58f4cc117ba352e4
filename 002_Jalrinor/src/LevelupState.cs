/*
 * Shows the level-up panel and plays a timed reveal. On entry it credits the current level's
 * reward, fills in the level and reward widgets, and schedules delayed callbacks. Those callbacks
 * start the title tween, play the sounds and particles, and finally reveal the HP/energy
 * comparison and the button. Leaving the state, whether replaced or covered, deactivates the
 * panel. The reward is credited right away before any animation, so it is applied even if the
 * panel is left early.
 */
using System;
using System.Collections;

public class LevelupState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    /// <summary>
    /// levelup.type names the reward item and levelup.count its amount; both are read once here and
    /// reused for the credit and for the labels below.
    /// </summary>
    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(true);
        var levelup_01 = GameObjectPool.Instance.FindComponent<LevelupAdapter>("_UI");

        Jalrinor.Excel.Levelup levelup = ShooterData.Instance.GetLevelup();

        Jalrinor.Excel.ItemInfo rewardInfo = ShooterData.Instance.GetItemInfo(levelup.type);

        ShooterData.Instance.UpdateItemInfo("Mission", rewardInfo, levelup.count, true, true);

        NGUIRes.SetText(levelup_01.level, "Level " + Jalrinor.Cs.Singleton<GameContext>.Instance.player_level);
        NGUIRes.SetIcon(levelup_01.rewardIcon, rewardInfo.icon, true);
        NGUIRes.SetText(levelup_01.rewardCount, "+ " + levelup.count);

        // The money widget starts hidden; the 1.7 s callback switches it back on together with the
        // particle burst on the same widget.
        GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_money01").enabled = false;

        // Each delay counts from this call, not from the previous callback: 0.1 s tween start,
        // 0.75 s halo and first sound, 1.5 s second sound, 1.7 s stats and money reveal.
        // Reordering these blocks does not change the timing.
        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            TweenScale ts = GameObjectPool.Instance.FindComponent<TweenScale>("levelup_01_levelup01");
            TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("levelup_01_levelup01");
            // Rewinding before enabling makes the scale and fade replay from their start on every
            // opening instead of staying at their end state.
            ts.ResetToBeginning();
            ts.enabled = true;
            ta.ResetToBeginning();
            ta.enabled = true;
        }), 0.1f);

        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            // Sets the time scale back to 1 before submitting the particle task; the 1.7 s
            // callback does the same before its own particle task.
            ShooterGameTricker.Instance.timeScale = 1f;
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIParticleTask("levelup_01_levelup01", "UIHalo101Loader", 1f));
        }), 0.75f);

        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_money01").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt03").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt102").enabled = true;

            // Both levels' stats are read when this callback fires, not at entry. The
            // [00ff00]...[-] markup draws the new value in green, e.g. "HP: 100 -> 120" with 120
            // coloured.
            Jalrinor.Excel.Levelup curLevelupInfo = ShooterData.Instance.GetLevelup();
            Jalrinor.Excel.Levelup lastLevelupInfo = ShooterData.Instance.GetLastLevelup();
            GameObjectPool.Instance.FindComponent<UILabel>("levelup_01_txt103").text = string.Format("HP: {0} -> [00ff00]{1}[-]", lastLevelupInfo.hp, curLevelupInfo.hp);
            GameObjectPool.Instance.FindComponent<UILabel>("levelup_01_txt104").text = string.Format("Energy: {0} -> [00ff00]{1}[-]", lastLevelupInfo.energy, curLevelupInfo.energy);
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt103").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt104").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_btn01").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt105").enabled = true;
        }), 1.7f);
        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            ShooterSoundManager.Instance.PlayEffect("fx_levelup", false);
        }), 0.75f);
        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            ShooterSoundManager.Instance.PlayEffect("fx_levelup1", false);
        }), 1.5f);
        Handler.Instance.HandleDelay(new Action<Handler.Message>(_ =>
        {
            ShooterGameTricker.Instance.timeScale = 1f;
            Jalrinor.Cs.Singleton<Jalrinor.Tasks.TaskManager>.Instance.Submit(new UIParticleTask("levelup_01_money01", "UIHalo103Loader", 1f));
        }), 1.7f);
        // Everything after entry runs on timers, so the coroutine itself ends after one frame.
        yield return null;
    }

    public override IEnumerator Usurped(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(false);
        yield return null;
    }

    public override IEnumerator Suppressed(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(false);
        yield return null;
    }

    public override string Key()
    {
        return "STATE_LEVELUP";
    }

    public override string GoName()
    {
        return "levelup_01panel";
    }

    /// <summary>
    /// Reads always report true whatever was assigned; writes still reach the base property.
    /// </summary>
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
        set
        {
            base.IsAvailable = value;
        }
    }
}
