/*
 * Dialog UI state keyed "STATE_ACHIEVEMENT" on the panel "achievenment_01panel". It asks for the
 * feature view and resets the achievement adapter once the base entry coroutine has finished.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class AchievementState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override string GoName()
    {
        return "achievenment_01panel";
    }

    public override string Key()
    {
        return "STATE_ACHIEVEMENT";
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        // This runs only after every step of the base Usurp has been yielded, so the adapter
        // resets after the base entry work.
        GameObjectPool.Instance.FindComponent<AchievementAdapter>("_UI").Reset();
    }
}
