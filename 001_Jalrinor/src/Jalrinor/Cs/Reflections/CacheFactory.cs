/*
 * Supplies the two shared reflection caches. Each factory subclass says how to build its cache,
 * and CacheFactories makes one factory of each kind in its static constructor, so callers reach
 * the single shared cache through CacheFactories.X.Get().
 */
using UnityEngine;

namespace Jalrinor.Cs.Reflections
{
    public class TypeInfoCacheFactory : AbsCacheFactory<TypeInfoCache>
    {

        #region Methods

        protected override TypeInfoCache Create()
        {
            return new TypeInfoCache();
        }


        #endregion

    }

    public class AttributeCacheCacheFactory : AbsCacheFactory<AttributeCacheCache>
    {

        #region Methods

        protected override AttributeCacheCache Create()
        {
            return new AttributeCacheCache();
        }


        #endregion

    }

    /// <summary>
    /// The properties have public setters, so assigning a new factory changes the cache that later
    /// Get calls return; caches already handed out stay with whoever holds them.
    /// </summary>
    public static class CacheFactories
    {

        #region Properties

        //类型信息缓存工厂
        public static TypeInfoCacheFactory TypeInfoCacheFactory { get; set; }

        //Attribute缓存缓存
        public static AttributeCacheCacheFactory AttributeCacheCacheFactory { get; set; }

        #endregion

        #region Constructors

        static CacheFactories()
        {
            TypeInfoCacheFactory = new TypeInfoCacheFactory();
            AttributeCacheCacheFactory = new AttributeCacheCacheFactory();
        }
        #endregion
    }

}
