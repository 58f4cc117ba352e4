/*
 * Dialog state for the single-chest opening panel. Before handing control to the shared dialog
 * coroutine, it hides the chestopen1_dialog_reward_bg1 sprite and passes the messages to a handler
 * typed for TipsDialog.Message, which shows that message in ChestOpen1TipsDialog. The panel uses a
 * Scale show type and asks for the feature view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;

public class ChestOpen1State : AbsShooterDialogCoroutineUIState
{
    public ChestOpen1State()
    {}

    public override bool IsShowFeatureView()
    {
        return true;
    }
    /// <summary>
    /// This is an iterator, so the setup above the loop runs only on the first MoveNext. After
    /// that, every value the base coroutine yields is passed straight through to the caller.
    /// </summary>
    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.FindComponent<UISprite>("chestopen1_dialog_reward_bg1").enabled =
            false;
        ShooterMessageHelper
            .OnType(messages)
            .Case<TipsDialog.Message>(
                message => GameObjectPool.Instance
                               .FindComponent<TipsDialog>("ChestOpen1TipsDialog")
                               .Show(message));
        var coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
    public override string GoName()
    {
        return "chestopen1_dialogpanel";
    }
    public override string Key()
    {
        return "STATE_CHEST_OPEN1";
    }
    public override AbsUIState LastState
    {
        // The getter returns null whatever was assigned, while the setter still stores the value
        // in the base property.
        get { return null; }
        set { base.LastState = value; }
    }
    public override ShowType GetShowType()
    {
        return ShowType.Scale;
    }
}
