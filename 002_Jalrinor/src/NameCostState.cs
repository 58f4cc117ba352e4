/*
 * Dialog state for the name prompt on the cost panel. It shows any tips message passed in, runs
 * the base dialog opening, and then submits a name-input task bound to the pvp_name_txt105 label.
 */
using System.Collections;

public class NameCostState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }
    
    public override IEnumerator Usurp(Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(delegate(TipsDialog.Message message)
        {
            GameObjectPool.Instance.FindComponent<TipsDialog>("NameCostDialog").Show(message);
        });

        // The task is submitted only after the base opening coroutine has run to completion, so
        // input starts once the dialog is up.
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;

        Submit(new NameInputTask("pvp_name_txt105"));
    }

    public override string GoName()
    {
        return "pvp_name_pvpname02";
    }

    public override string Key()
    {
        return "STATE_NAME_COST";
    }
}
