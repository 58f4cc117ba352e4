/*
 * Dialog state "STATE_ENERGY" for "energy_01panel". It shows immediately with the feature view and
 * otherwise keeps the base dialog behaviour.
 */
using UnityEngine;
using Jalrinor.UI;

public class EnergyState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

    public override string GoName()
    {
        return "energy_01panel";
    }

    public override string Key()
    {
        return "STATE_ENERGY";
    }
}
