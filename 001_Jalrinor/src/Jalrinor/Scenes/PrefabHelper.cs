/*
 * Instantiates the prefabs listed by a LoadPrefab scene parameter, renames each one, parents it
 * under a scene object found by name, and merges meshes according to its mergeType. Entries marked
 * All are collected and merged together by one MeshMerger after the loop. Entries marked Alone
 * each get their own MeshMerger at once. Entries marked None are only instantiated.
 */
using UnityEngine;
using Jalrinor.Res;
using Dev;
using System.Collections.Generic;

namespace Jalrinor.Scenes
{
    public class PrefabHelper
    {
        public static void LoadPrefab(SceneManager sceneManager, string sceneName)
        {
            SceneParam tmpSceneParam = sceneManager.GetSceneParam(sceneName);
            // A missing parameter (null) or one of another SceneParam type fails the `is` test,
            // and nothing happens.
            if (tmpSceneParam is LoadPrefab)
            {
                LoadPrefab(tmpSceneParam as LoadPrefab);
            }
        }

        public static void LoadPrefab(LoadPrefab loadPrefab)
        {
            if (loadPrefab != null)
            {
                List<GameObject> objList = new List<GameObject>();
                foreach (PrefabInfo info in loadPrefab.GetPrefabsToLoad())
                {
                    GameObject obj = ResManager.Instantiate<GameObject>(info.path);
                    obj.name = info.name;
                    // GameObject.Find returns null when no active object has this name, and the
                    // next line then throws, so the parent must already exist and be active.
                    GameObject parentObj = GameObject.Find(info.parentName);
                    obj.transform.parent = parentObj.transform;

                    switch (info.mergeType)
                    {
                        case PrefabInfo.MergeType.All:
                            objList.Add(obj);
                            break;
                        case PrefabInfo.MergeType.Alone:
                            MergeObject(obj);
                            break;
                    }
                }

                if (objList.Count > 0)
                {
                    MergeObject(objList);
                }
            }
        }

        /// <summary>
        /// 多个物体合并
        /// </summary>
        /// <param name="objectsToMerge"></param>
        public static void MergeObject(List<GameObject> objectsToMerge)
        {
            Log.D("MergeObject list");
            // A "Mesh Merger" object is created even when no MeshFilter is found, but Merge runs
            // only when there is at least one filter.
            GameObject go = new GameObject("Mesh Merger");
            MeshMerger mergerObj = go.AddComponent<MeshMerger>();
            List<MeshFilter> meshFilters = new List<MeshFilter>();
            foreach (GameObject element in objectsToMerge)
            {
                // GetComponentsInChildren includes the element itself along with its active
                // descendants.
                MeshFilter[] filters = element.GetComponentsInChildren<MeshFilter>();
                meshFilters.AddRange(filters);
            }
            if (meshFilters.Count > 0)
            {
                mergerObj.meshFilters = meshFilters;
                mergerObj.Merge();
            }
        }

        public static void MergeObject(GameObject objectToMerge)
        {
            Log.D("MergeObject");
            GameObject go = new GameObject("Mesh Merger");
            MeshMerger mergerObj = go.AddComponent<MeshMerger>();
            List<MeshFilter> meshFilters = new List<MeshFilter>();
            MeshFilter[] filters = objectToMerge.GetComponentsInChildren<MeshFilter>();
            meshFilters.AddRange(filters);
            if (meshFilters.Count > 0)
            {
                mergerObj.meshFilters = meshFilters;
                mergerObj.Merge();
            }
        }
    }
}
