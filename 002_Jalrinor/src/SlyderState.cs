/*
 * Panel state "STATE_SLYDER". Its Reset hides the "slyder_black" object. It is available only
 * while the base says so and the "UISlyder" adapter is not running.
 */
using UnityEngine;
using Jalrinor.UI;

public class SlyderState : AbsShooterPanelCoroutineUIState
{
    public override void Reset(AbsUIState fromState, params object[] messages)
    {
        GameObjectPool.Instance.Find("slyder_black").SetActiveRecursively(false);
    }

    public override string GoName()
    {
        return "slyder_01panel";
    }

    public override string Key()
    {
        return "STATE_SLYDER";
    }

    public override bool IsAvailable
    {
        get
        {
            // Both conditions must hold; a running slider makes the state unavailable even when
            // the base flag is true.
            return base.IsAvailable && !GameObjectPool.Instance.FindComponent<SlyderAdapter>("UISlyder").isRunning;
        }
        set
        {
            base.IsAvailable = value;
        }
    }
}
