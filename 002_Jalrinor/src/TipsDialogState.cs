/*
 * Dialog state "STATE_TIPS" that passes a TipsDialog.Message to the "TipsDialog" component and
 * then runs the base entry coroutine. ReadyState opens it for the new-weapon tip.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class TipsDialogState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {

        // The message is applied before the base coroutine starts; other message types leave the
        // dialog as it is.
        messages.OnType()
            .Case<TipsDialog.Message>(message =>
            {
                GameObjectPool.Instance.FindComponent<TipsDialog>("TipsDialog").Show(message);
            });

        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "tips_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_TIPS";
    }
}
