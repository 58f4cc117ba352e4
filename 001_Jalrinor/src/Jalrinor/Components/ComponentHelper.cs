/*
 * Gives a GameObject's component of type T, adding one first when the object has none.
 */
using UnityEngine;

namespace Jalrinor.Components
{
    public static class ComponentHelper
    {
        public static T Get<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
