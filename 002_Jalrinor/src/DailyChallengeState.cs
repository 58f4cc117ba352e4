/*
 * Dialog state "STATE_DAILYCHALLENGE" with the feature view. Each other adapter-resetting state in
 * these files resets after its base Usurp; this one resets its adapter first.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class DailyChallengeState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // The reset happens before the base coroutine yields anything.
        GameObjectPool.Instance.FindComponent<DailyChallengeAdapter>("_UI").Reset();
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "dailychanllenge_01panel";
    }

    public override string Key()
    {
        return "STATE_DAILYCHALLENGE";
    }
}
