/*
 * Dialog state "STATE_UNLOCK" using the Scale show type. It keeps the messages from its last Usurp
 * and replays them on Suppress, so the "UnlockDialog" content is shown again from the stored
 * message.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class UnlockDialogState : AbsShooterDialogCoroutineUIState
{
    /// <summary>
    /// Holds the messages from the most recent Usurp and is null until Usurp has run once.
    /// </summary>
    object[] msgs;
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Scale;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // Stored before anything else so Suppress can reuse them later.
        msgs = messages;
        messages.OnType()
            .Case<TipsDialog.Message>(message =>
            {
                GameObjectPool.Instance.FindComponent<TipsDialog>("UnlockDialog").Show(message);
            });

        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        // The stored msgs are used here and the messages argument of Suppress is ignored.
        msgs.OnType()
            .Case<TipsDialog.Message>(message =>
            {
                GameObjectPool.Instance.FindComponent<TipsDialog>("UnlockDialog").Show(message);
            });

        // The base also receives the stored msgs, not the messages passed to Suppress.
        IEnumerator coroutine = base.Suppress(state, msgs);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string GoName()
    {
        return "unlock_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_UNLOCK";
    }
}
