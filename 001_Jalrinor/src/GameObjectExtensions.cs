using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary> The component of that type name, added when the object has none. </summary>
    public static Component GetComponentOrNew(this GameObject go, string type)
    {
        Component component = go.GetComponent(type);
        if (component == null)
        {
            component = go.AddComponent(type);
        }
        return component;
    }
}
