/*
 * Describes one prefab to load: its Resources path, the name given to the clone, the name of the
 * parent object to find, and how its meshes are merged.
 */
using UnityEngine;

namespace Jalrinor.Scenes
{
    /// <summary>
    /// 加载中使用的prefab预设
    /// </summary>
    public class PrefabInfo
    {
        public enum MergeType
        {
            // 不合并；默认
            None,
            // 多个prefab的静态静图网格一起打包合并
            All,
            // 单个prefab的静态静图网格合并
            Alone
        }
        public string path;
        // 名称，唯一标识
        public string name;
        // 父节点
        public string parentName;
        // 合并网格;非静态静图不合并
        public PrefabInfo.MergeType mergeType = PrefabInfo.MergeType.None;
    }
}
