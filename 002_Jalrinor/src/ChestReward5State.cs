/*
 * Dialog state for chestreward5_dialogpanel, keyed STATE_CHEST_REWARD5, which ShopAdapter moves to
 * after a successful package purchase. Usurp only forwards the base coroutine, the panel shows
 * Immediately with the feature view, and LastState always reads as null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;

public class ChestReward5State : AbsShooterDialogCoroutineUIState
{
    public ChestReward5State()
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
        return "chestreward5_dialogpanel";
    }
    public override string Key()
    {
        return "STATE_CHEST_REWARD5";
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
