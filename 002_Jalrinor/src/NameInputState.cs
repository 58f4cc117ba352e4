/*
 * Opens the first name-entry dialog. It pre-fills the name label with a random default before the
 * dialog appears, and hands that same label to a name-input task once opening finishes.
 */
using System.Collections;

public class NameInputState : AbsShooterDialogCoroutineUIState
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
            GameObjectPool.Instance.FindComponent<TipsDialog>("NameInputDialog").Show(message);
        });
        // The int overload of Range excludes its upper bound, so the suffix runs from 1000 to
        // 9998, e.g. "Player4821".
        GameObjectPool.Instance.FindComponent<UILabel>("pvp_name_txt104").text = "Player" + UnityEngine.Random.Range(1000, 9999);

        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext()) yield return coroutine.Current;

        Submit(new NameInputTask("pvp_name_txt104"));
    }

    public override string GoName()
    {
        return "pvp_name_pvpname01";
    }

    public override string Key()
    {
        return "STATE_NAME_INPUT";
    }
}
