using UnityEngine;

namespace Jalrinor.GameObjects
{
    public static class GameObjectHelper
    {
        public static GameObject FindOrNew(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                go = new GameObject(name);
            }
            return go;
        }
    }
}
