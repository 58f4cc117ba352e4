/*
 * Builds the playing scene in stages and then brings up the global game objects. With a package
 * name set, the static, dynamic, blindage and terrain parts are all requested at once as
 * asset-bundle instances, and the terrain's completion callback starts the second stage. Without a
 * package name, each part is instantiated synchronously with two frames between parts. In that
 * case the dynamic and blindage parts load only on high-end systems, and other systems get a
 * reduced terrain. The second stage spawns the global, effects-manager and game prefabs with
 * pauses between them, then posts this component as an event.
 */
using Dev;
using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Res;
using Jalrinor.Events;
using System.Collections;
using Jalrinor.Excel;
using System.Collections.Generic;
using Jalrinor.Unity;
using Jalrinor.Sounds;

/// <summary>
/// 加载游戏场景用，分帧
/// </summary>
public class LoadPlaying : MonoBehaviour
{
    public string sceneStatic;
    public string sceneDynamic;
    public string sceneBlindage;
    public string sceneTerrain;
    public string packageName;
	// Use this for initialization
	void Awake ()
    {
        StartCoroutine(Loading());
	}
	
    IEnumerator Loading()
    {
        if (!string.IsNullOrEmpty(packageName))
        {
            // Each scene path is reduced to its last '/'-separated segment, which names the asset
            // inside its bundle.
            string[] ss = this.sceneStatic.Split(new char[] { '/' });
            string[] sd = this.sceneDynamic.Split(new char[] { '/' });
            string[] sb = this.sceneBlindage.Split(new char[] { '/' });
            string[] st = this.sceneTerrain.Split(new char[] { '/' });
            if (ss.Length > 0)
            {
                ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(ss[ss.Length - 1]) + "." + ss[ss.Length - 1], null);
            }
            if (sd.Length > 0)
            {
                ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(sd[sd.Length - 1]) + "." + sd[sd.Length - 1], null);
            }
            if (sb.Length > 0)
            {
                ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(sb[sb.Length - 1]) + "." + sb[sb.Length - 1], null);
            }
            // Only the terrain request carries a callback, so the second stage waits on the
            // terrain load alone, not on the other three.
            if (st.Length > 0)
            {
                ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(st[st.Length - 1]) + "." + st[st.Length - 1], delegate(UnityEngine.Object Object)
                {
                    StartCoroutine(Loading2());
                });
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(this.sceneStatic))
            {
                ResManager.Instantiate<GameObject>(this.sceneStatic);
            }
            yield return null;
            yield return null;
            if (!string.IsNullOrEmpty(this.sceneDynamic) && SysInfoManager.IsSysLevelHigh)
            {
                ResManager.Instantiate<GameObject>(this.sceneDynamic);
            }
            yield return null;
            yield return null;
            if (!string.IsNullOrEmpty(this.sceneBlindage) && SysInfoManager.IsSysLevelHigh)
            {
                // Static batching is applied to the blindage instance's hierarchy.
                StaticBatchingUtility.Combine(ResManager.Instantiate<GameObject>(this.sceneBlindage));
            }
            yield return null;
            yield return null;
            if (!string.IsNullOrEmpty(this.sceneTerrain))
            {
                if (SysInfoManager.IsSysLevelHigh)
                {
                    ResManager.Instantiate<GameObject>(this.sceneTerrain);
                }
                else
                {
                    PlayingSceneParam sceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
                    // Low-end systems use the "_Low" terrain variant, except when the mission
                    // scene name contains "Cargo" or "City"; those missions keep the full terrain.
                    if (sceneParam.missionInfo.mission_scene.Contains("Cargo") || sceneParam.missionInfo.mission_scene.Contains("City"))
                    {
                        ResManager.Instantiate<GameObject>(this.sceneTerrain);
                    }
                    else
                    {
                        ResManager.Instantiate<GameObject>(this.sceneTerrain + "_Low");
                    }
                }
            }
            yield return null;
            yield return null;
            StartCoroutine(Loading2());
        }
        
	}

    IEnumerator Loading2()
    {
        ResManager.Instantiate<GameObject>("Prefabs/_Global");
        if (SysInfoManager.IsSysLevelHigh)
        {
            GameObject effectManager = ResManager.Instantiate<GameObject>("Prefabs/_EffectsManager");
            // Both variants get the same fixed name, which drops the "(Clone)" suffix Unity adds
            // on instantiation.
            effectManager.name = "_EffectsManager";
        }
        else
        {
            GameObject effectManager = ResManager.Instantiate<GameObject>("Prefabs/low/_EffectsManager");
            effectManager.name = "_EffectsManager";
        }
        yield return new WaitForSeconds(1.5f);
        ResManager.Instantiate<GameObject>("Prefabs/Game");
        yield return new WaitForSeconds(1.5f);
        // Posting this component signals event subscribers, three seconds after the effects
        // manager was spawned and 1.5 seconds after the game prefab.
        EventManager.Instance.Post<LoadPlaying>(this);
    }
}
