using UnityEngine;
using Jalrinor.Excel;

/// <summary>
/// Shows one of the player's two weapons (weapon 1 or 2) on a panel; its button carries the weapon.
/// </summary>
public class WeaponAdapter : MonoBehaviour
{
    public int weapon = 1;

    public UISprite icon;
    public UISprite typeIcon;
    public UILabel weaponName;
    public UILabel power;
    public NGUIClick button;

    public void Reset()
    {
        WeaponInfo weaponInfo = weapon == 1 ? ShooterData.Instance.Weapon1() : ShooterData.Instance.Weapon2();

        NGUIRes.SetIcon(icon, weaponInfo.icon_id, true);
        NGUIRes.SetIcon(typeIcon, weaponInfo.type == WeaponInfo.TYPE_SNIPER ? "UI/All0.gunstyle_02" : "UI/All0.gunstyle_01");
        NGUIRes.SetText(weaponName, weaponInfo.name);
        NGUIRes.SetText(power, weaponInfo.power.ToString());
        if (button != null)
        {
            button.obj = weaponInfo;
        }
    }
}
