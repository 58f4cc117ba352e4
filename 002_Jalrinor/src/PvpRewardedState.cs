/*
 * Dialog state for the PvP reward panel. Unlike the chest states, it hides the feature view.
 * Before running the base dialog coroutine, it passes the messages to a handler typed for
 * TipsDialog.Message, which shows that message in PvpRewardedTipsDialog. The panel appears
 * Immediately and its LastState always reads as null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;

public class PvpRewardedState : AbsShooterDialogCoroutineUIState
{
    public PvpRewardedState()
    {}

    public override bool IsShowFeatureView()
    {
        return false;
    }
    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(
            message => GameObjectPool.Instance
                           .FindComponent<TipsDialog>("PvpRewardedTipsDialog")
                           .Show(message));
        // This is an iterator, so the tips dialog is shown on the first MoveNext, before the base
        // coroutine's first step.
        var coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "pvpreward3_dialogpanel";
    }
    public override string Key()
    {
        return "STATE_PVP_REWARDED";
    }
    public override AbsUIState LastState
    {
        get { return null; }
        set { base.LastState = value; }
    }
    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }
}
