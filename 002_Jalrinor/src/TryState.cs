/*
 * Shows the limited-time trial panel for the WeaponInfo passed as the first message, with the
 * feature view and a scale-style show, then replays the base dialog coroutine.
 */
using System.Collections;
using Jalrinor.Excel;
using Jalrinor.UI;

/// <summary>
/// 限时尝试State
/// </summary>
public class TryState : AbsShooterDialogCoroutineUIState 
{
	public TryState() {
	
	}

    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override AbsShooterDialogCoroutineUIState.ShowType GetShowType()
    {
        return ShowType.Scale;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // messages[0] is cast directly, so the caller must pass a WeaponInfo first; unlike
        // SpecialSaleState, nothing is stored for Suppress.
        GameObjectPool.Instance.FindComponent<TryAdapter>("TryAdapter").Show((WeaponInfo)messages[0]);

        IEnumerator itor = base.Usurp(state, messages);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }
    }

    public override string GoName()
    {
        return "try_01panel";
    }

    public override string Key()
    {
        return "STATE_TRY";
    }
}
