/*
 * Dialog state "STATE_CHOICE". It hands a ChoiceDialog.Message from its messages to the
 * ChoiceDialog component and then runs the base entry coroutine.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class ChoiceDialogState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // The dialog is filled before the base coroutine starts, so its content is set before any
        // base entry step. Show is registered only for the ChoiceDialog.Message case.
        messages.OnType()
            .Case<ChoiceDialog.Message>(message =>
            {
                GameObjectPool.Instance.FindComponent<ChoiceDialog>("ChoiceDialog").Show(message);
            });

        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "choice_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_CHOICE";
    }
}
