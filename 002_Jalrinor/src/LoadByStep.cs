using UnityEngine;
using System.Collections;
using Jalrinor.Cs;
using System.Collections.Generic;
using Jalrinor.Res;
using Dev;

/// <summary>
/// 加载游戏场景用，分帧
/// </summary>
public class LoadByStep : MonoBehaviour
{
    /// <summary>
    /// Resource paths to instantiate in list order; null or empty entries are logged and skipped.
    /// </summary>
    public List<string> paths;
    /// <summary>
    /// When true, every entry uses the asset-bundle address form instead of a plain resource path.
    /// </summary>
    public bool loadInAssetBundle;
	// Use this for initialization
	void Awake ()
    {
        StartCoroutine(Loading());
	}

    /// <summary>
    /// Highest list index still loaded on systems that are not high-end. The bound is inclusive, so
    /// the default of 10 loads up to eleven entries (indices 0 to 10).
    /// </summary>
    public int lowIndex = 10;
    IEnumerator Loading()
    {
        Transform trans = transform;
        if (paths != null)
        {
            if (loadInAssetBundle)
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    string path = paths[i];
                    if (string.IsNullOrEmpty(path))
                    {
                        Log.D("LoadByStep path null");
                    }
                    else
                    {
                        if (SysInfoManager.IsSysLevelHigh)
                        {
                            string[] pathSplit = path.Split(new char[] { '/' });
                            ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(pathSplit[pathSplit.Length - 1]) + "." + pathSplit[pathSplit.Length - 1], delegate(UnityEngine.Object obj)
                            {
                                (obj as Transform).parent = trans;
                            });
                            // Three yielded frames after each started load keep the instantiation
                            // requests from piling into a single frame.
                            yield return null;
                            yield return null;
                            yield return null;
                        }
                        else if (i <= lowIndex)
                        {
                            string[] pathSplit = path.Split(new char[] { '/' });
                            ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName(pathSplit[pathSplit.Length - 1]) + "." + pathSplit[pathSplit.Length - 1], delegate(UnityEngine.Object obj)
                            {
                                (obj as Transform).parent = trans;
                            });
                            yield return null;
                            yield return null;
                            yield return null;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    string path = paths[i];
                    if (string.IsNullOrEmpty(path))
                    {
                        Log.D("LoadByStep path null");
                    }
                    else
                    {
                        if (SysInfoManager.IsSysLevelHigh)
                        {
                            ResManager.InstantiateAsync<GameObject>(path, delegate(GameObject go)
                            {
                                go.transform.parent = trans;
                            });
                            yield return null;
                            yield return null;
                            yield return null;
                        }
                        else if (i <= lowIndex)
                        {
                            ResManager.InstantiateAsync<GameObject>(path, delegate(GameObject go)
                            {
                                go.transform.parent = trans;
                            });
                            yield return null;
                            yield return null;
                            yield return null;
                        }
                    }
                }
            }
        }
        else
        {
            Log.D("LoadByStep paths null");
        }

        yield return null;
    }
}
