using UnityEngine;

namespace Jalrinor.Cs.Pool
{
    /// <summary>
    /// Holds an object of its prefab that its user shows when wanted (the scene gives the instance).
    /// </summary>
    public class GameObjectLoader : MonoBehaviour
    {
        public GameObject instance;
    }
}
