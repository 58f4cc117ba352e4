/*
 * Shows the limited-time sale panel for the WeaponInfo passed as the first message, with no
 * feature view and a scale-style show. After the base coroutine it logs how many whole hours
 * remain on the offer. The messages are stored so that Suppress can show the same weapon again.
 */
using System;
using System.Collections;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;

/// <summary>
/// 限时促销State
/// </summary>
public class SpecialSaleState : AbsShooterDialogCoroutineUIState 
{
    private object[] msgs;

	public SpecialSaleState() {
	
	}

    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override AbsShooterDialogCoroutineUIState.ShowType GetShowType()
    {
        return ShowType.Scale;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        this.msgs = messages;

        // messages[0] is cast directly; an empty array or a different type throws before the base
        // coroutine runs.
        GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").Show((WeaponInfo)messages[0]);

        IEnumerator itor = base.Usurp(state, this.msgs);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }

        var adapter = GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter");
        var item = adapter.item;
        // Without an item, nothing is logged.
        if (item != null)
        {
            // For example, an item time 5.5 hours after UtcNow gives TotalHours 5.5, which is
            // logged as 5 because the int cast truncates toward zero; an expired offer gives a
            // negative count.
            var ts = item.time - DateTime.UtcNow;
            Singleton<FlurryLogger>.Instance.LimitedOffer_Open((int)ts.TotalHours);
        }
    }

    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        // Uses the stored msgs, so calling Suppress before any Usurp would fail on the null array.
        GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").Show((WeaponInfo)msgs[0]);

        IEnumerator itor = base.Suppress(state, msgs);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }
    }

    public override string GoName()
    {
        return "specialsale_01panel";
    }

    public override string Key()
    {
        return "STATE_SPECIALSALE";
    }
}
