/*
 * Caches reflection results in dictionaries that fill themselves on demand: AbsCache.Get returns a
 * stored value, or calls the subclass's Create for a missing key and stores the result.
 * TypeInfoCache maps a Type to a TypeInfo, and AttributeCacheCache maps a member to its
 * AttributeCache. FieldInfoCache and AttributeCache preload every entry they can in their
 * constructors, so Create only runs for names or attribute types not found up front.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalrinor.Cs.Reflections
{
    public abstract class AbsCache<TKey,TValue> : ICache<TKey,TValue>
    {

        #region Variables

        protected Dictionary<TKey, TValue> cache = new Dictionary<TKey, TValue>();

        #endregion

        #region Functions

        public virtual TValue Get(TKey key)
        {
            TValue value = default(TValue);
            // The hit path returns without taking the lock. A stored null counts as a hit, so a
            // key whose Create returned null is never created again.
            if (cache.TryGetValue(key,out value))
            {
                return value;
            }
            // A miss locks the dictionary and checks again, so callers that missed at the same
            // time do not both call Create; the later one finds the earlier one's entry.
            lock (cache)
            {
                if (!cache.TryGetValue(key, out value))
                {
                    value = Create(key);
                    cache[key] = value;
                }
            }
            return value;
        }

        protected abstract TValue Create(TKey key);

        #endregion
    }

    //TypeInfo缓存
    public class TypeInfoCache : AbsCache<System.Type,TypeInfo>
    {
        #region Methods

        protected override TypeInfo Create(System.Type key)
        {
            return new TypeInfo(key);
        }
        #endregion
    }

    //字段缓存
    public class FieldInfoCache : AbsCache<string, System.Reflection.FieldInfo>
    {

        #region Variables

        public System.Type type;

        #endregion

        #region Constructors

        public FieldInfoCache(System.Type type)
        {
            this.type = type;
            Init();
        }

        #endregion


        #region Functions

        void Init()
        {
            // GetFields() with no binding flags returns only public fields, instance and static.
            // Any other name falls through to Create, where GetField(name) also gives null, and
            // that null is then cached.
            System.Reflection.FieldInfo[] fieldInfos = type.GetFields();
            foreach (var item in fieldInfos)
            {
                cache[item.Name] = item;
            }
        }

        protected override System.Reflection.FieldInfo Create(string key)
        {
            return type.GetField(key);
        }

        #endregion

    }

    //Attribute缓存
    public class AttributeCache : AbsCache<System.Type,System.Attribute>
    {

        #region Variables

        public System.Reflection.MemberInfo memberInfo;

        #endregion

        #region Constructors
        public AttributeCache(System.Reflection.MemberInfo memberInfo)
        {
            this.memberInfo = memberInfo;
            Init();
        }

        #endregion


        void Init()
        {
            // Each attribute is stored under its exact runtime type, and a type that appears twice
            // keeps the later one. Asking for a base attribute type misses this table and goes to
            // Create.
            object[] attributes = memberInfo.GetCustomAttributes(true);
            for (int i = 0; i < attributes.Length; i++)
			{
			    System.Attribute attribute = attributes[i] as System.Attribute;
                cache[attribute.GetType()] = attribute;
			}
        }

        protected override System.Attribute Create(System.Type key)
        {
            return System.Attribute.GetCustomAttribute(memberInfo, key);
        }
        
    }

    //Attribute缓存缓存
    public class AttributeCacheCache : AbsCache<System.Reflection.MemberInfo, AttributeCache>
    {
        #region Methods

        protected override AttributeCache Create(System.Reflection.MemberInfo memberInfo)
        {
            return new AttributeCache(memberInfo);
        }
        #endregion
    }


}
