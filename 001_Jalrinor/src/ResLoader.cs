/*
 * Instantiates the Resources asset at path when the component wakes.
 */
using UnityEngine;
using Jalrinor.Res;

public class ResLoader : MonoBehaviour
{
    public string path;

    void Awake()
    {
        Object obj = ResManager.Instantiate(path);
    }
}
