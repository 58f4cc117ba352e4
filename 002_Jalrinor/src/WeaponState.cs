/*
 * Main UI state "STATE_WEAPON" that resets the weapon list to a WeaponInfo. That WeaponInfo is the
 * first message of the current Reset, or the one stored from an earlier Reset when none is given.
 * ReadyState opens this state with a WeaponInfo as its message.
 */
using Jalrinor.Excel;
using Jalrinor.UI;

public class WeaponState : AbsShooterMainCoroutineUIState
{
    /// <summary>
    /// Messages from the last Reset that had any, and null before the first such call.
    /// </summary>
    public object[] msgs;
    public override void Reset(AbsUIState fromState, params object[] messages)
    {
        if (messages != null && messages.Length > 0)
        {
            msgs = messages;
            // messages[0] must be a WeaponInfo because of this cast.
            WeaponInfo info = (WeaponInfo)messages[0];
            GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").Reset(info);
        }
        else
        {
            // With no messages the earlier WeaponInfo is reused.
            WeaponInfo info = (WeaponInfo)msgs[0];
            GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").Reset(info);
        }

    }

    public override string Key()
    {
        return "STATE_WEAPON";
    }

    public override string GoName()
    {
        return "weapon_01panel";
    }
}
