/*
 * Shows the level-limit tips dialog ("NeedUpgradeDialog") immediately, using the
 * TipsDialog.Message passed on entry. It keeps those messages so that Suppress can fill and replay
 * the same dialog later with the original messages.
 */
using System.Collections;
using Jalrinor.UI;

/// <summary>
/// 等级限制State
/// </summary>
public class NeedUpgradeDialogState : AbsShooterDialogCoroutineUIState
{
    /// <summary>
    /// Messages from the latest Usurp. Suppress reads these and ignores its own argument, so a
    /// Suppress before any Usurp would hand null to OnType and to base.Suppress.
    /// </summary>
    private object[] msgs;

	public NeedUpgradeDialogState() {
	
	}

    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override AbsShooterDialogCoroutineUIState.ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
        msgs = messages;

        ShooterMessageHelper.OnType(messages).Case((TipsDialog.Message message) =>
        {
            GameObjectPool.Instance.FindComponent<TipsDialog>("NeedUpgradeDialog").Show(message);
        });

        IEnumerator itor = base.Usurp(state, messages);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }
	}

    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        // Refilling the dialog here restores the content from the stored messages.
        ShooterMessageHelper.OnType(msgs).Case((TipsDialog.Message message) =>
        {
            GameObjectPool.Instance.FindComponent<TipsDialog>("NeedUpgradeDialog").Show(message);
        });

        // base.Suppress also receives the stored messages, not the ones passed to this call.
        IEnumerator itor = base.Suppress(state, msgs);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }
    }

    public override string GoName()
    {
        return "needupgrade_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_NEEDUPGRADE";
    }
}
