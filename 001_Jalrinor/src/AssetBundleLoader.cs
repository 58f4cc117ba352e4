/*
 * Maps an object's name to the AssetBundle file that holds it, and opens that file from the
 * download directory. Each opened bundle is kept by file name so a later request reuses it.
 * GetAssetBundleName scans the MissionInfo rows. LoadByName adds the extension, looks in the
 * cache, and opens the file only when no live bundle is cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using jalriNor.Net;
using Jalrinor.Excel;

/// <summary>
/// 从下载目录加载AssetBundle，关卡包里的物体在关卡的包（MissionInfo.pkg_name）里，其余一个物体一个包，包名即物体名
/// </summary>
public class AssetBundleLoader : Singleton<AssetBundleLoader>
{
    public const string EXT = ".unity3d";

    // 已打开的包，同一个包不能打开两次
    private Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();

    public string GetAssetBundleName(string objName)
    {
        foreach (MissionInfo m in ShooterData.Instance.SelectAll<MissionInfo>())
        {
            // A path matches only when it ends in '/' plus the name, so 'Tree' matches 'a/Tree'
            // but not 'a/BigTree'; the first matching mission returned by SelectAll wins.
            if (!string.IsNullOrEmpty(m.pkg_name) && Array.Exists(new string[] { m.mission_static, m.mission_dynamic, m.mission_blindage, m.mission_terrain }, path => path.EndsWith("/" + objName)))
            {
                return m.pkg_name.Replace(EXT, string.Empty);
            }
        }
        return objName;
    }

    public string GetAssetBundleNameWithExt(string objName)
    {
        return GetAssetBundleName(objName) + EXT;
    }

    /// <summary>
    /// 打开物体所在的包，包不存在时不回调
    /// </summary>
    public void LoadByName<T>(string objName, Action<AssetBundle> onLoaded)
    {
        string name = GetAssetBundleNameWithExt(objName);
        AssetBundle assetBundle;
        // A cached null from a failed open, or a bundle Unity has destroyed, compares equal to
        // null, so the file is opened again.
        if (!assetBundles.TryGetValue(name, out assetBundle) || assetBundle == null)
        {
            assetBundle = AssetBundle.CreateFromFile(DownloadManager.DIR + name);
            assetBundles[name] = assetBundle;
        }
        if (assetBundle != null)
        {
            onLoaded(assetBundle);
        }
    }
}
