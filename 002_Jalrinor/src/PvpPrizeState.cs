/*
 * Dialog for the weekly PVP prize list. After the base dialog opening has finished, it calls the
 * prize adapter's Reset, so the reset runs on every opening with the panel already shown.
 */
using System.Collections;

public class PvpPrizeState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;

        GameObjectPool.Instance.FindComponent<PvpRewardAdapter>("PvpRewardAdapter").Reset();
    }

    public override string GoName()
    {
        return "weeklyprize_01panel";
    }

    public override string Key()
    {
        return "STATE_PVP_PRIZE";
    }
}
