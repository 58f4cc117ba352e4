using UnityEngine;
using Jalrinor.GameObjects;

/// <summary>
/// Layer masks from layer numbers or names.
/// </summary>
public static class LayerHelper
{
    public static int Layer(int layer)
    {
        return 1 << layer;
    }

    public static int Layer(string layerName)
    {
        return Layer(LayerMask.NameToLayer(layerName));
    }

    /// <summary> Every layer but these. </summary>
    public static int ExceptLayer(params int[] layers)
    {
        int layerMask = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            layerMask |= Layer(layers[i]);
        }
        return ~layerMask;
    }

    public static int ExceptLayer(params string[] layerNames)
    {
        int[] layers = new int[layerNames.Length];
        for (int i = 0; i < layerNames.Length; i++)
        {
            layers[i] = LayerMask.NameToLayer(layerNames[i]);
        }
        return ExceptLayer(layers);
    }

    /// <summary> Whether the object's layer is in the mask. </summary>
    public static bool IsLayerMask(int layerMask, GameObject go)
    {
        return (layerMask & Layer(go.layer)) != 0;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.SetLayerRecursively(layer);
    }
}
