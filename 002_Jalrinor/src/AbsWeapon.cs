using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;
using Jalrinor.Res;
using jalriNor.Net;

/// <summary>
/// A weapon: the script on a weapon prefab, holding the weapon's WeaponInfo (its clip in currentCart).
/// Each call of the weapon on its holder is answered by the holder's call of the same name on the weapon.
/// </summary>
public abstract class AbsWeapon : MonoBehaviour, IWeapon
{
    public WeaponInfo weaponInfo;

    /// <summary>
    /// Where the shots leave the barrel, facing the way they fly
    /// </summary>
    public Transform firePosition;

    /// <summary>
    /// Whether each trajectory shown gets a colour at random
    /// </summary>
    public bool isRandomTrajectory;

    /// <summary>
    /// The weapon of the info's model, from the resources
    /// </summary>
    public static AbsWeapon CreateWeapon(string weaponId)
    {
        WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(weaponId);
        return NewWeapon(ResManager.Instantiate<GameObject>(weaponInfo.model_id), weaponInfo);
    }

    /// <summary>
    /// The weapon of the info's model, from its downloaded asset bundle if there is one, else from the resources
    /// </summary>
    public static void CreateWeapon(string weaponId, Action<AbsWeapon> onCreated)
    {
        WeaponInfo weaponInfo = ShooterData.Instance.GetWeaponInfo(weaponId);
        string path = weaponInfo.model_id;
        if (!string.IsNullOrEmpty(weaponInfo.download_url) && DownloadManager.Exists(weaponInfo.download_url))
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            path = ResManager.PREFIX_REMOTE + AssetBundleLoader.Instance.GetAssetBundleName(name) + "." + name;
        }
        ResManager.InstantiateAsync<GameObject>(path, go => onCreated(NewWeapon(go, weaponInfo)));
    }

    private static AbsWeapon NewWeapon(GameObject go, WeaponInfo weaponInfo)
    {
        AbsWeapon weapon = (AbsWeapon)go.GetComponent(weaponInfo.type == WeaponInfo.TYPE_SNIPER ? typeof(SniperGun) : typeof(AbsGun));
        weapon.SetWeaponInfo(weaponInfo);
        return weapon;
    }

    public WeaponInfo GetWeaponInfo()
    {
        return weaponInfo;
    }

    /// <summary>
    /// The weapon's own copy of the stats (its clip is not another weapon's of the same row); it comes with a full clip
    /// </summary>
    public void SetWeaponInfo(WeaponInfo weaponInfo)
    {
        this.weaponInfo = weaponInfo.DeepClone();
        this.weaponInfo.currentCart = this.weaponInfo.cart;
    }

    /// <summary>
    /// Whether a shot is left in the clip
    /// </summary>
    public bool CartEnough()
    {
        return weaponInfo.currentCart > 0;
    }

    /// <summary>
    /// One shot
    /// </summary>
    public abstract void Fire(IWeaponHolder holder);

    public virtual void Recoil(IWeaponHolder holder)
    {
        holder.Recoil(this);
    }

    public virtual void Damage(IWeaponHolder holder)
    {
        holder.Damage(this);
    }

    public virtual void Reload(IWeaponHolder holder)
    {
        holder.Reload(this);
    }

    /// <summary>
    /// One pull of the trigger
    /// </summary>
    public abstract IEnumerator Use(IWeaponHolder holder);
}
