/*
 * Shows the pooled "HardDialog" choice dialog with a ChoiceDialog.Message taken from the messages,
 * then replays the base dialog coroutine; the state asks for the feature view and a scale-style
 * show.
 */
using System.Collections;
using Jalrinor.UI;

/// <summary>
/// 困难任务State
/// </summary>
public class HardDialogState : AbsShooterDialogCoroutineUIState
{
	public HardDialogState() {
	
	}

    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override AbsShooterDialogCoroutineUIState.ShowType GetShowType()
    {
        return ShowType.Scale;
    }

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
        // The dialog is filled before the base coroutine starts, and only a ChoiceDialog.Message
        // leads to the Show call.
        ShooterMessageHelper.OnType(messages).Case((ChoiceDialog.Message message) =>
        {
            GameObjectPool.Instance.FindComponent<ChoiceDialog>("HardDialog").Show(message);
        });

        // Each value the base coroutine yields is passed on, so callers step through its sequence
        // as part of this one.
        IEnumerator itor = base.Usurp(state, messages);
        while (itor.MoveNext())
        {
            yield return itor.Current;
        }
	}

    public override string GoName()
    {
        return "hard_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_HARD";
    }
}
