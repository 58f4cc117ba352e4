/*
 * Dialog for the PVP shop. The base opening runs first and the shop adapter's Reset follows, so
 * the adapter is reset on every opening once the panel is up.
 */
using System.Collections;

public class PvpShopState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;

        GameObjectPool.Instance.FindComponent<PvpShopAdapter>("PvpShopAdapter").Reset();
    }

    public override string GoName()
    {
        return "pvpshop_01panel";
    }

    public override string Key()
    {
        return "STATE_PVP_SHOP";
    }

    /// <summary>
    /// The return target is fixed to STATE_PVP, whatever state opened the shop.
    /// </summary>
    public override Jalrinor.UI.AbsUIState LastState
    {
        get
        {
            return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_PVP");
        }
    }
}
