/*
 * Dialog state "STATE_REWARD" that runs its own entry sequence instead of calling the base Usurp.
 * It fills the RewardDialog, sets the anchor and activates the panel, then scales it in over 0.3
 * seconds with a pop-in sound. After the wait it may show the feature view and submits a halo
 * particle task.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Tasks;
using Jalrinor.UI;

public class RewardDialogState : AbsShooterDialogCoroutineUIState
{
    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        // The dialog is filled only from a TipsDialog.Message, before the panel is activated.
        messages.OnType()
           .Case<TipsDialog.Message>(message =>
           {
               GameObjectPool.Instance.FindComponent<TipsDialog>("RewardDialog").Show(message);
           });
        UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
        // The anchor offset is set again on every entry, before the panel becomes active.
        anchor.relativeOffset = new Vector2(0.5f, 0.5f);
        GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
        TweenScale taCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
        // Scales from 0.3 to full size over 0.3 seconds, played once.
        UIHelper.Begin(taCenter, new Vector3(0.3f, 0.3f, 1f), new Vector3(1f, 1f, 1f), 0.3f, UITweener.Style.Once, null);

        Jalrinor.Cs.SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin", false);

        // The wait equals the tween length, so the feature view and particles start after the
        // scale-in.
        yield return new WaitForSeconds(0.3f);

        // Skipped when the passed state is itself an AbsShooterDialogCoroutineUIState.
        // IsShowFeatureView is always true here.
        if (!(state is AbsShooterDialogCoroutineUIState) && IsShowFeatureView())
        {
            Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
        }

        Jalrinor.Cs.Singleton<TaskManager>.Instance.Submit(new UIParticleTask("reward_dialog_image01", "UIHalo103Loader", 1f));
    }

    public override string GoName()
    {
        return "reward_dialogpanel";
    }

    public override string Key()
    {
        return "STATE_REWARD";
    }
}
