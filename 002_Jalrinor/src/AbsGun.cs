/*
 * Use is a coroutine run once per trigger pull. With a round in the clip it calls Fire, then
 * Recoil and Damage through the holder, and then waits Interval. With an empty clip it asks the
 * holder to reload and yields one frame. Fire spends one round and plays the weapon sound at the
 * muzzle. It shows the muzzle flash and the trajectory only when the holder asks for them.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// A gun: each use fires one shot and waits the interval of its fire rate; an empty clip is reloaded by the holder instead.
/// </summary>
public class AbsGun : AbsWeapon
{
    /// <summary>
    /// The colours chosen from when isRandomTrajectory is set.
    /// </summary>
    private static EffectsManager.EffectType[] trajectories = new EffectsManager.EffectType[]
    {
        EffectsManager.EffectType.BulletTrajectory_Black,
        EffectsManager.EffectType.BulletTrajectory_Blue,
        EffectsManager.EffectType.BulletTrajectory_Green,
        EffectsManager.EffectType.BulletTrajectory_Orange,
        EffectsManager.EffectType.BulletTrajectory_Purple,
        EffectsManager.EffectType.BulletTrajectory_Red,
        EffectsManager.EffectType.BulletTrajectory_White,
        EffectsManager.EffectType.BulletTrajectory_Yellow
    };

    /// <summary>
    /// Seconds between two shots (spe is shots a second)
    /// </summary>
    public float Interval
    {
        get
        {
            // For example, spe 10 gives 0.1 s between shots.
            return 1f / weaponInfo.spe;
        }
    }

    public override void Fire(IWeaponHolder holder)
    {
        weaponInfo.currentCart--;
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect(weaponInfo.sound, firePosition.position);
        if (holder.IsShowFire())
        {
            SingletonScript<EffectsManager>.Instance.Effect(firePosition.position, firePosition.rotation, firePosition, EffectsManager.EffectType.WFXMR_MFSprRIFLE1, 0.1f);
        }
        if (holder.IsShowTrajectory())
        {
            // Random.Range with int bounds excludes the upper bound, so each of the eight colours
            // can be picked.
            EffectsManager.EffectType trajectory = isRandomTrajectory ? trajectories[Random.Range(0, trajectories.Length)] : EffectsManager.EffectType.Trajectory;
            // The cast gives null when the holder is not an AbsItem.
            SingletonScript<EffectsManager>.Instance.BulletTrajectory(holder as AbsItem, holder.GetAimPosition(), firePosition, trajectory);
        }
    }

    public override IEnumerator Use(IWeaponHolder holder)
    {
        if (CartEnough())
        {
            Fire(holder);
            Recoil(holder);
            Damage(holder);
            yield return new WaitForSeconds(Interval);
        }
        else
        {
            Reload(holder);
            yield return null;
        }
    }
}
