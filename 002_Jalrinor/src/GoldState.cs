/*
 * Dialog state "STATE_GOLD". It mirrors CashState: immediate show, no feature view, and an adapter
 * reset plus log once the base entry coroutine is done.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class GoldState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        GameObjectPool.Instance.FindComponent<GoldsAdapter>("_UI").Reset();
        // The logged key is that of the state passed to Usurp, not "STATE_GOLD".
        Jalrinor.Cs.Singleton<FlurryLogger>.Instance.Golds_Open(state.Key());
    }

    public override string GoName()
    {
        // Same GoName as CashState, so both states drive the same panel object.
        return "shop_01panel";
    }

    public override string Key()
    {
        return "STATE_GOLD";
    }
}
