/*
 * Loads Unity assets and optionally clones them, either directly from Resources or through a
 * loader object picked by the path's prefix. The synchronous Load, Instantiate and LoadComponent
 * calls go straight to Resources.Load. LoadAsync and InstantiateAsync build a loader with
 * NewObjectLoader: LocalObjectLoader reads Resources, and RemoteObjectLoader asks
 * AssetBundleLoader.Instance for a bundle and takes the asset from it. The loaded object reaches
 * the caller only through the callback, and only when it is non-null. The InstantiateComponent
 * overloads place the clone under the source's parent at the source's position and rotation.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Jalrinor.Res
{
    public class ResManager
    {
        /// <summary>
        /// PREFIX_LOCAL is removed from the path by LocalObjectLoader, while PREFIX_REMOTE is what
        /// makes NewObjectLoader choose RemoteObjectLoader.
        /// </summary>
        public const string PREFIX_LOCAL = "l://";
        public const string PREFIX_REMOTE = "r://";

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Object Load(string path)
        {
            // Resources.Load returns null when no asset exists at this Resources-relative path.
            return Resources.Load(path);
        }

        /// <summary>
        /// 加载资源，返回指定类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T Load<T>(string path) where T : Object
        {
            // The `as` cast also yields null when the asset exists but has another type.
            return Resources.Load(path) as T;
        }

        /// <summary>
        /// 异步加载资源，回调方式
        /// </summary>
        /// <param name="path"></param>
        /// <param name="onLoaded"></param>
        public static void LoadAsync(string path, Action<Object> onLoaded)
        {
            // A local path is read with Resources.Load on this same call, so onLoaded can run
            // before LoadAsync returns.
            NewObjectLoader(path).Load(onLoaded);
        }

        /// <summary>
        /// 异步加载资源，回调方式，指定类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="onLoaded"></param>
        public static void LoadAsync<T>(string path, Action<T> onLoaded) where T : Object
        {
            NewObjectLoader(path).Load(onLoaded);
        }

        /// <summary>
        /// 异步实例化
        /// </summary>
        /// <param name="path"></param>
        /// <param name="onLoaded"></param>
        public static void InstantiateAsync(string path, Action<Object> onLoaded)
        {
            LoadAsync(path, (Object obj) =>
            {
                // When nothing loads, onLoaded is never called, so the caller gets no signal of
                // the failure.
                if (obj != null)
                {
                    Object item = GameObject.Instantiate(obj);
                    if (onLoaded != null)
                    {
                        onLoaded(item);
                    }
                }
            });
        }

        /// <summary>
        /// 异步实例化，指定类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="onLoaded"></param>
        public static void InstantiateAsync<T>(string path, Action<T> onLoaded) where T : Object
        {
            LoadAsync<T>(path, (T obj) =>
            {
                if (obj != null)
                {
                    Object item = GameObject.Instantiate(obj);
                    if (onLoaded != null)
                    {
                        onLoaded(item as T);
                    }
                }
            });
        }

        /// <summary>
        /// The component is read from the prefab asset itself, not from a clone; the result is null
        /// if the prefab is missing or lacks T.
        /// </summary>
        public static T LoadComponent<T>(string path) where T : Component
        {
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab != null)
            {
                return prefab.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        public static void Unload(Object assetToUnload)
        {
            Resources.UnloadAsset(assetToUnload);
        }

        /// <summary>
        /// 卸载所有未使用资源
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }


        /// <summary>
        ///  实例化
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Object Instantiate(string path)
        {
            // Load returns null for a bad path, and Unity's Instantiate throws when given null, so
            // the path must resolve.
            return GameObject.Instantiate(Load(path));
        }

        /// <summary>
        /// 实例化，指定类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T Instantiate<T>(string path) where T : Object
        {
            return GameObject.Instantiate(Load(path)) as T;
        }

        /// <summary>
        /// 实例化，指定组件类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T InstantiateComponent<T>(string path) where T : Component
        {
            GameObject prefab = Load<GameObject>(path);
            return InstantiateComponent<T>(prefab);
        }

        public static T InstantiateComponent<T>(GameObject orig) where T : Component
        {
            // Setting parent keeps world placement, and the next two lines then copy orig's world
            // position and rotation, so the clone sits exactly on the source.
            GameObject go = GameObject.Instantiate(orig) as GameObject;
            //【关键代码】
            go.transform.parent = orig.transform.parent;
            go.transform.position = orig.transform.position;
            go.transform.rotation = orig.transform.rotation;
            return go.GetComponent<T>();
        }
        
        public static Component InstantiateComponent(string path, Type type)
        {
            GameObject prefab = Load<GameObject>(path);
            return InstantiateComponent(prefab, type);
        }

        /// <summary>
        /// The result is null if the clone has no component of the given type.
        /// </summary>
        public static Component InstantiateComponent(GameObject orig, Type type)
        {
            GameObject go = GameObject.Instantiate(orig) as GameObject;
            //【关键代码】
            go.transform.parent = orig.transform.parent;
            go.transform.position = orig.transform.position;
            go.transform.rotation = orig.transform.rotation;
            return go.GetComponent(type);
        }

        public static AbsObjectLoader NewObjectLoader(string path)
        {
            AbsObjectLoader ret = null;
            if (path.Contains(PREFIX_REMOTE))
            {
                ret = new RemoteObjectLoader(path);
            }
            else
            {
                ret = new LocalObjectLoader(path);
            }

            return ret;
        }

        public abstract class AbsObjectLoader
        {
            public string path;

            public AbsObjectLoader()
            {
            }

            public AbsObjectLoader(string path)
            {
                this.path = path;
            }

            public abstract void Load<T>(Action<T> onLoaded) where T : Object;
        }

        public class LocalObjectLoader : AbsObjectLoader
        {
            public LocalObjectLoader(string path) : base(path)
            {
                this.path = path.Replace(PREFIX_LOCAL, string.Empty);
            }

            public override void Load<T>(Action<T> onLoaded)
            {
                // onLoaded must be non-null because Invoke is called on it directly, and it is
                // skipped when the asset is not found.
                Object obj = Resources.Load<T>(path);
                if (obj != null)
                {
                    onLoaded.Invoke((T)obj);
                }
            }
        }

        public class RemoteObjectLoader : AbsObjectLoader
        {
            public string assetBundleName;
            public string objName;
            public RemoteObjectLoader(string path) : base(path)
            {
                string[] kv = path.Replace(PREFIX_REMOTE, string.Empty).Split('.');
                assetBundleName = kv[0];
                objName = kv[1];
            }

            public override void Load<T>(Action<T> onLoaded)
            {
                // The callback receives the bundle and loads objName from it; a missing or
                // mistyped asset is only logged together with the bundle name.
                AssetBundleLoader.Instance.LoadByName<T>(objName, delegate(AssetBundle abundle2)
                {
                    T obj = abundle2.LoadAsset(objName) as T;
                    if (obj != null)
                    {
                        onLoaded.Invoke(obj as T);
                    }
                    else
                    {
                        Dev.Log.D("onLoad obj null:" + assetBundleName);
                    }
                });
            }
        }
    }
}
