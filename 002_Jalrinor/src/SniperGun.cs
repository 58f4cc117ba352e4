using System.Collections;
using UnityEngine;

/// <summary>
/// A sniper rifle: its laser sight shows while it is used (the player's gun has none).
/// </summary>
public class SniperGun : AbsGun
{
    public LineRenderer laserLine;

    public override IEnumerator Use(IWeaponHolder holder)
    {
        if (laserLine != null)
        {
            laserLine.enabled = true;
        }
        return base.Use(holder);
    }
}
