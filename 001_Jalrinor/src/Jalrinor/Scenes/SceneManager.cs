/*
 * Keeps one lazily created SceneManager that stores a parameter per scene name and drives Unity's
 * Application level loading. A two-step load stores targetLevelName and opens a loading scene, and
 * that scene then reads targetLevelName back to load the real target. Async loads run as
 * coroutines on a caller-supplied MonoBehaviour. They report start, per-frame progress and stop to
 * an optional ISceneListener. The latest AsyncOperation is kept for the Async property.
 */
using System;
using System.Collections;
using UnityEngine;
using Dev;

namespace Jalrinor.Scenes
{
    /// <summary>
    /// 场景参数，用于场景之间传递
    /// </summary>
    public abstract class SceneParam
    {
        protected SceneParam()
        {
        }
    }

    public class SceneManager
    {
        public string targetLevelName;

        protected AsyncOperation asyncOperation;

        /// <summary>
        /// Keys are scene names and values are SceneParam objects, with at most one parameter per
        /// scene.
        /// </summary>
        protected Hashtable sceneParams = new Hashtable();

        private static SceneManager sSceneManager;

        /// <summary>
        /// SceneManager单例
        /// </summary>
        public static SceneManager Instance
        {
            get
            {
                if (sSceneManager == null)
                {
                    // The instance is created on first access and reused after that.
                    sSceneManager = new SceneManager();
                }
                return sSceneManager;
            }
        }

        /// <summary>
        /// 设置要切换的场景参数
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="sceneParam"></param>
        public void SetSceneParam(string sceneName, SceneParam sceneParam)
        {
            // Hashtable.Add throws on an existing key, so the old entry is removed first and the
            // new parameter replaces it.
            if (sceneParams.ContainsKey(sceneName))
            {
                sceneParams.Remove(sceneName);
            }
            sceneParams.Add(sceneName, sceneParam);
        }

        /// <summary>
        /// 获取场景参数
        /// </summary>
        /// <param name="sceneName"></param>
        /// <returns></returns>
        public SceneParam GetSceneParam(string sceneName)
        {
            if (sceneParams.ContainsKey(sceneName))
            {
                // Returns null for an unknown scene or for a null parameter that was stored.
                return sceneParams[sceneName] as SceneParam;
            }
            return null;
        }

        /// <summary>
        /// 当前场景index
        /// </summary>
        /// <returns></returns>
        public int CurrentScene()
        {
            return Application.loadedLevel;
        }

        /// <summary>
        /// 当前场景名
        /// </summary>
        /// <returns></returns>
        public string CurrentSceneName()
        {
            return Application.loadedLevelName;
        }

        /// <summary>
        /// 加载场景，LoadLevelAdditive不会卸载原场景
        /// </summary>
        /// <param name="levelName"></param>
        public void LoadLevelAddive(string levelName)
        {
            // The named level is added to the open scene, which stays loaded.
            Application.LoadLevelAdditive(levelName);
        }

        /// <summary>
        /// 加载并显示loading场景，然后加载targetLevelName场景
        /// </summary>
        /// <param name="loadingLevelName"></param>
        /// <param name="targetLevelName"></param>
        public void LoadLevel(string loadingLevelName, string targetLevelName)
        {
            // targetLevelName must be stored before the loading scene opens, because the loading
            // scene's component reads it in Awake to choose what to load next.
            this.targetLevelName = targetLevelName;
            Application.LoadLevelAsync(loadingLevelName);
        }

        public void LoadLevelAsync(string levelName, MonoBehaviour monoBehaviour)
        {
            LoadLevelAsync(levelName, monoBehaviour, null);
        }

        public void LoadLevelAsync(string loadingLevelName, string targetLevelName, MonoBehaviour monoBehaviour)
        {
            LoadLevelAsync(loadingLevelName, targetLevelName, monoBehaviour, null);
        }

        public void LoadLevelAsync(string levelName, MonoBehaviour monoBehaviour, ISceneListener sceneListener)
        {
            // The coroutine runs on the given MonoBehaviour, so it lives only as long as that
            // component keeps running coroutines.
            monoBehaviour.StartCoroutine(LoadLevelAsyncC(levelName, sceneListener));
        }

        public void LoadLevelAsync(string loadingLevelName, string targetLevelName, MonoBehaviour monoBehaviour, ISceneListener sceneListener)
        {
            this.targetLevelName = targetLevelName;
            monoBehaviour.StartCoroutine(LoadLevelAsyncC(loadingLevelName, sceneListener));
        }

        public IEnumerator LoadLevelAsyncC(string levelName, ISceneListener sceneListener)
        {
            // Each listener call is wrapped so that an exception thrown by the listener is only
            // logged and the load still proceeds.
            try
            {
                if (sceneListener != null)
                {
                    sceneListener.OnStartLoading();
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
            }
            asyncOperation = Application.LoadLevelAsync(levelName);
            // The loop waits until the operation is done and Unity no longer reports a level
            // loading, reporting asyncOperation.progress on every pass.
            while (!asyncOperation.isDone || Application.isLoadingLevel)
            {
                try
                {
                    if (sceneListener != null)
                    {
                        sceneListener.OnProgressLoading(asyncOperation.progress);
                    }
                }
                catch (Exception ex)
                {
                    Log.E(ex);
                }
                // Yielding 0 resumes the loop on the next frame.
                yield return 0;
            }

            try
            {
                if (sceneListener != null)
                {
                    sceneListener.OnStopLoading();
                }
            }
            catch (Exception ex)
            {
                Log.E(ex);
            }
        }

        /// <summary>
        /// Async stays null until LoadLevelAsyncC first runs, because LoadLevel and LoadLevelAddive
        /// do not set it.
        /// </summary>
        public AsyncOperation Async
        {
            get
            {
                return asyncOperation;
            }
        }
    }
}
