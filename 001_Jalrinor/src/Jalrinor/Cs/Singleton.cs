/*
 * Two singletons that are created on first access. One is a plain class built with
 * Activator.CreateInstance. The other is a MonoBehaviour that is found or created on a named
 * GameObject; its Awake lets the first instance claim the static slot and destroys any later
 * duplicate.
 */
using UnityEngine;

namespace Jalrinor.Cs 
{
    public class Singleton<TInstance>
        where TInstance : Singleton<TInstance>
    {
        private static TInstance sInstance;

        public static TInstance Instance
        {
            get
            {

                if (sInstance == null)
                {
                    // Activator.CreateInstance(Type) needs a public parameterless constructor on
                    // TInstance, or it throws.
                    sInstance = System.Activator.CreateInstance(typeof(TInstance)) as TInstance;
                }
                return sInstance;
            }
        }
    }

    public class SingletonScript<TInstance> : MonoBehaviour 
        where TInstance:SingletonScript<TInstance>
    {
        private static TInstance sInstance;

        public bool IsDontDestroy = false;
        public bool IsDestroyGameObject = false;

        public static TInstance Instance
        {
            get
            {

                if (sInstance == null)
                {
                    // The object name is an underscore plus the type name, so a TInstance named
                    // AudioManager is looked up as "_AudioManager".
                    GameObject obj = GameObjects.GameObjectHelper.FindOrNew("_" + typeof(TInstance).Name);
                    TInstance instance = Components.ComponentHelper.Get<TInstance>(obj);
                    sInstance = instance;
                    return instance;
                }
                return sInstance;
            }
        }

        public virtual void Awake()
        {
            // The second test lets Awake run again on the instance that already holds the slot
            // without destroying it.
            if (sInstance == null || sInstance == this)
            {
                sInstance = this as TInstance;
            }
            else
            {
                if (IsDestroyGameObject)
                {
                    Destroy(gameObject);
                }
                else
                {
                    Destroy(this);
                }
            }

            // This runs for duplicates too, after their Destroy call, and not only for the
            // claiming instance.
            if (IsDontDestroy)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
