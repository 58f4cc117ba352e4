/*
 * Drives a loading scene: on Awake it starts an async load of SceneManager's targetLevelName, or
 * of defaultLoading when none is set, and registers itself as the listener. The listener hooks are
 * empty so that subclasses can override them.
 */
using UnityEngine;
using Dev;
using Jalrinor.Scenes;

public class SceneLoading : MonoBehaviour, ISceneListener
{
    public string defaultLoading;

    public virtual void Awake()
    {
        // A subclass that returns true from LoadingHandled takes over, and no load is started
        // here.
        if(!LoadingHandled())
        {
            Jalrinor.Scenes.SceneManager sceneManager = Jalrinor.Scenes.SceneManager.Instance;
            if (string.IsNullOrEmpty(sceneManager.targetLevelName))
            {
                sceneManager.LoadLevelAsync(defaultLoading, this, this);
            }
            else
            {
                sceneManager.LoadLevelAsync(sceneManager.targetLevelName, this, this);
            }
        }
    }

    /// <summary>
    /// 由子类复写
    /// </summary>
    /// <returns></returns>
    public virtual bool LoadingHandled()
    {
        return false;
    }

    #region ISceneListener members

    public virtual void OnStartLoading()
    {
    }

    public virtual void OnProgressLoading(float progress)
    {
    }

    public virtual void OnStopLoading()
    {

    }

    #endregion // ISceneListener members
}
