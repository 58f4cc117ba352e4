/*
 * Pairs a Type with its field cache. Building a TypeInfo reads all public fields of the type at
 * once, and GetField then answers by name from that cache.
 */
using UnityEngine;
using System.Reflection;

namespace Jalrinor.Cs.Reflections
{
    public class TypeInfo
    {

        #region Variables

        public System.Type type;
        public FieldInfoCache fieldInfoCache;

        #endregion

        public TypeInfo(System.Type type)
        {
            this.type = type;
            this.fieldInfoCache = new FieldInfoCache(type);
        }

        #region Methods

        public FieldInfo GetField(string name)
        {
            return fieldInfoCache.Get(name);
        }

        #endregion

    }
}
