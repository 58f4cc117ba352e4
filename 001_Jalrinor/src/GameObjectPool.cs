/*
 * Looks up a scene object by name and caches it. It searches inactive objects through
 * Resources.FindObjectsOfTypeAll before falling back to GameObject.Find, which sees only active
 * ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// Finds the scene's objects by name, inactive ones too, and remembers them.
/// </summary>
public class GameObjectPool : SingletonScript<GameObjectPool>
{
    private Dictionary<string, GameObject> gameObjects = new Dictionary<string, GameObject>();

    public GameObject Find(string name)
    {
        GameObject go;
        if (name == null)
        {
            return null;
        }
        // A cached object that has since been destroyed compares equal to null, so the search runs
        // again.
        if (gameObjects.TryGetValue(name, out go) && go != null)
        {
            return go;
        }

        go = null;
        foreach (UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            if (obj.name == name)
            {
                go = obj as GameObject;
                break;
            }
        }
        if (go == null)
        {
            go = GameObject.Find(name);
        }
        // A miss is stored as null, but the check above skips null entries, so each later call for
        // that name searches again.
        gameObjects[name] = go;
        return go;
    }

    public T FindComponent<T>(string name) where T : Component
    {
        GameObject go = Find(name);
        return go == null ? null : go.GetComponent<T>();
    }

    public Component FindComponent(string name, Type type)
    {
        return Find(name).GetComponent(type);
    }
}
