/*
 * Main UI state "STATE_LEVEL" that scrolls the mission group list to a chosen group and toggles
 * the bottom feature view. Reset picks the group in this order: the playing mission's group when
 * arriving from ReadyState, then the group of a MissionInfo message, then ShooterData's latest
 * mission group. Usurp and Suppress show the feature view after their base coroutines. Usurped and
 * Suppressed hide it before theirs, so the view is shown only between those pairs of calls.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;

public class LevelState : AbsShooterMainCoroutineUIState
{
    public override void Reset(AbsUIState fromState, params object[] messages)
    {
        // The adapter is reset first, and every branch below then calls Goto on the same
        // component.
        GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Reset();

        if (fromState is ReadyState)
        {
            // From ReadyState the mission comes from the "ShooterPlaying" scene parameters, not
            // from messages.
            PlayingSceneParam sParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
            MissionInfo mission = sParam.missionInfo;
            // Goto gets mission_group minus one, e.g. group 3 gives 2.
            GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(mission.mission_group - 1);
        }
        else
        {
            // Only used when fromState is not a ReadyState.
            messages.OnType()
                .Case<MissionInfo>(mission =>
                {
                    GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(mission.mission_group - 1);
                })
                .Default(() =>
                {
                    // The fallback passes GetLatestMissionGroup unchanged, without the minus one
                    // used above.
                    GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(ShooterData.Instance.GetLatestMissionGroup());
                });
        }
    }


    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Usurp(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }

        // Shown only after all base entry steps have been yielded.
        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
    }
    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // Hidden before the base coroutine runs, the reverse order of Usurp.
        Platform.HideFeatureview();

        IEnumerator coroutine = base.Usurped(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
    public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.Suppress(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }

        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
    }
    public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
    {
        // Hidden before the base coroutine, matching Usurped.
        Platform.HideFeatureview();

        IEnumerator coroutine = base.Suppressed(state, messages);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override string Key()
    {
        return "STATE_LEVEL";
    }

    public override string GoName()
    {
        return "level_01panel";
    }
}
