/*
 * A scene parameter whose subclass lists the prefabs to load when the scene is entered.
 */
using System.Collections.Generic;

namespace Jalrinor.Scenes
{
    /// <summary>
    /// 场景参数：进入场景时要加载的prefab
    /// </summary>
    public abstract class LoadPrefab : SceneParam
    {
        public abstract List<PrefabInfo> GetPrefabsToLoad();
    }
}
