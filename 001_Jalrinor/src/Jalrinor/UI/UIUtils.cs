using UnityEngine;

namespace Jalrinor.UI
{
    /// <summary>
    /// Holds name constants for the UI root and the game object pool.
    /// </summary>
    public class UIUtils
    {
        public const string UI = "_UI";
        public const string GAMEOBJECTPOOL = "_GameObjectPool";
    }
}
