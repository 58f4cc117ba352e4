/*
 * Dialog state "STATE_SETTING" for "setting_01panel" that asks for the feature view and keeps the
 * base dialog behaviour.
 */
using UnityEngine;
using Jalrinor.UI;

public class SettingState : AbsShooterDialogCoroutineUIState
{
    public override bool IsShowFeatureView()
    {
        return true;
    }
   
    public override string GoName()
    {
        return "setting_01panel";
    }

    public override string Key()
    {
        return "STATE_SETTING";
    }
}
