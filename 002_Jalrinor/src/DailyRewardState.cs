/*
 * Dialog state "STATE_DAILYREWARD" without the feature view. After the base entry coroutine it
 * resets the daily reward adapter. It then logs the open event with the day from GetAvailableDay
 * and shows a toast when Platform.IsNetworkOk returns false.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.UI;

public class DailyRewardState : AbsShooterDialogCoroutineUIState
{
    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        GameObjectPool.Instance.FindComponent<DailyRewardAdapter>("_UI").Reset();

        Singleton<FlurryLogger>.Instance.DailyBonus_Open(ShooterDailyBonus.Instance.GetAvailableDay());
        // The toast only warns; the state still finishes entering either way.
        if (!Platform.IsNetworkOk())
        {
            SingletonScript<UIToaster>.Instance.Toast("Check your network");
        }
    }

    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override string GoName()
    {
        return "dailyreward_01panel";
    }

    public override string Key()
    {
        return "STATE_DAILYREWARD";
    }
}
