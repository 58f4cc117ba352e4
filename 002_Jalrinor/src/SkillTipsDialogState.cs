/*
 * Dialog state "STATE_SKILLTIPS" that uses the Scale show type with the feature view. It fills the
 * "SkillTipsDialog" component from a TipsDialog.Message before running the base entry coroutine.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class SkillTipsDialogState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override AbsShooterDialogCoroutineUIState.ShowType GetShowType()
    {
        return AbsShooterDialogCoroutineUIState.ShowType.Scale;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {

        // Filled before the base coroutine runs, so the content is in place before any base entry
        // step; only a TipsDialog.Message triggers Show.
        messages.OnType()
            .Case<TipsDialog.Message>(message =>
            {
                GameObjectPool.Instance.FindComponent<TipsDialog>("SkillTipsDialog").Show(message);
            });

        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "skilltips_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_SKILLTIPS";
    }
}
