/*
 * Fetches a scene object by name, making an empty one when none is found, and sets a layer on an
 * object and every object below it.
 */
using UnityEngine;

namespace Jalrinor.GameObjects
{
    public static class GameObjectHelper
    {
        public static GameObject FindOrNew(string name)
        {
            GameObject go = GameObject.Find(name);
            // GameObject.Find only sees active objects, so an inactive object of this name is not
            // reused.
            if (go == null)
            {
                go = new GameObject(name);
            }
            return go;
        }

        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            go.layer = layer;
            // The recursion reaches descendants at any depth, not only direct children.
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }
    }
}
