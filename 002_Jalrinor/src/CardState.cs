/*
 * Dialog UI state "STATE_CARD" on "card_01panel". It resets the collection adapter after the base
 * entry coroutine. It also skips the base Usurped and Suppress coroutines when the other state
 * involved is a RewardDialogState, so a reward dialog opening over or closing from the card panel
 * leaves the panel untouched by those two transitions.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.UI;

public class CardState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        // The adapter is reset only after every base entry step has been yielded.
        GameObjectPool.Instance.FindComponent<CollectionAdapter>("_UI").Reset();
    }

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // For a RewardDialogState this coroutine yields nothing and ends at once.
        if (!(state is RewardDialogState))
        {
            IEnumerator coroutine = base.Usurped(state, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }

    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        // Same guard as Usurped: a RewardDialogState makes this an empty coroutine.
        if (!(state is RewardDialogState))
        {
            IEnumerator coroutine = base.Suppress(state, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }

    public override string GoName()
    {
        return "card_01panel";
    }

    public override string Key()
    {
        return "STATE_CARD";
    }
}
