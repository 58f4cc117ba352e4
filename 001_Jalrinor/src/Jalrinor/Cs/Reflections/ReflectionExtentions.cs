/*
 * Extension methods that send reflection lookups through the shared caches instead of querying the
 * runtime on each call.
 */
using System;
namespace Jalrinor.Cs.Reflections
{
    public static class ReflectionExtentions 
    {

        #region Methods

        public static System.Reflection.FieldInfo GetFieldYx(this System.Type type,string fieldName)
        {
            // Two dictionary lookups: the Type's TypeInfo, then the field by name. An unknown name
            // yields a cached null.
            return CacheFactories.TypeInfoCacheFactory.Get().Get(type).GetField(fieldName);
        }

        public static object GetValueYx(this System.Reflection.FieldInfo fieldInfo,object instance)
        {
            return null;
        }

        public static T GetCustomAttributeYx<T>(this System.Reflection.MemberInfo memberInfo)
            where T:System.Attribute
        {
            // Three hops: the cache factory, the member's AttributeCache, then the entry for
            // typeof(T). The 'as T' cast turns a missing attribute into null.
            return CacheFactories.AttributeCacheCacheFactory.Get().Get(memberInfo).Get(typeof(T)) as T;
        }

        #endregion

    }

}
