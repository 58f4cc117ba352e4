/*
 * Dialog state for chestreward1_dialogpanel that adds no setup of its own. Usurp only forwards the
 * base dialog coroutine, the panel shows Immediately with the feature view, and LastState always
 * reads as null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;

public class ChestReward1State : AbsShooterDialogCoroutineUIState
{
    public ChestReward1State()
    {}

    public override bool IsShowFeatureView()
    {
        return true;
    }
    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        var coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
    public override string GoName()
    {
        return "chestreward1_dialogpanel";
    }
    public override string Key()
    {
        return "STATE_CHEST_REWARD1";
    }
    public override AbsUIState LastState
    {
        get { return null; }
        // Assigned values are still stored in base.LastState even though the getter ignores them.
        set { base.LastState = value; }
    }
    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }
}
