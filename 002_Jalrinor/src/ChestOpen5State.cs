/*
 * Dialog state for the five-chest opening panel. It mirrors the single-chest state: it hides
 * chestopen5_dialog_reward_bg1, then passes the messages to a handler typed for TipsDialog.Message
 * before running the shared base dialog coroutine. That handler puts the message's icon on all
 * five reward slots and shows the message in ChestOpen5TipsDialog. The panel scales in, shows the
 * feature view, and reports no previous state through LastState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;

public class ChestOpen5State : AbsShooterDialogCoroutineUIState
{
    public ChestOpen5State()
    {}

    public override bool IsShowFeatureView()
    {
        return true;
    }
    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // The background sprite is disabled before any message is handled, so it stays hidden even
        // when no TipsDialog.Message is passed.
        GameObjectPool.Instance.FindComponent<UISprite>("chestopen5_dialog_reward_bg1").enabled =
            false;

        // All five icon sprites get the same message.icon, so the slots show one reward picture
        // repeated rather than five different ones. Each slot is looked up by name on every call.
        ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(
            message =>
                {
                    NGUIRes.SetIcon(
                        GameObjectPool.Instance
                                      .FindComponent<UISprite>(
                                          "chestopen5_dialog_reward_icon1"),
                        message.icon,
                        true);
                    NGUIRes.SetIcon(
                        GameObjectPool.Instance
                                      .FindComponent<UISprite>(
                                          "chestopen5_dialog_reward_icon2"),
                        message.icon,
                        true);
                    NGUIRes.SetIcon(
                        GameObjectPool.Instance
                                      .FindComponent<UISprite>(
                                          "chestopen5_dialog_reward_icon3"),
                        message.icon,
                        true);
                    NGUIRes.SetIcon(
                        GameObjectPool.Instance
                                      .FindComponent<UISprite>(
                                          "chestopen5_dialog_reward_icon4"),
                        message.icon,
                        true);
                    NGUIRes.SetIcon(
                        GameObjectPool.Instance
                                      .FindComponent<UISprite>(
                                          "chestopen5_dialog_reward_icon5"),
                        message.icon,
                        true);
                    // The tips dialog is shown only after all five icons are set, so it appears
                    // with the slots already filled.
                    GameObjectPool.Instance
                                  .FindComponent<TipsDialog>("ChestOpen5TipsDialog")
                                  .Show(message);
                });
        // The setup above runs on the first MoveNext of this iterator; after that, each value the
        // base coroutine yields is forwarded unchanged.
        var coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
    public override string GoName()
    {
        return "chestopen5_dialogpanel";
    }
    public override string Key()
    {
        return "STATE_CHEST_OPEN5";
    }
    public override AbsUIState LastState
    {
        // Always reads as null; the setter forwards the assigned value to base.LastState.
        get { return null; }
        set { base.LastState = value; }
    }
    public override ShowType GetShowType()
    {
        return ShowType.Scale;
    }
}
