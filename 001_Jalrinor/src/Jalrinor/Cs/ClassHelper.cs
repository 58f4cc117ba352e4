/*
 * Reads attribute T from a member, inherited ones included, or null when it has none.
 */
using System;
using System.Reflection;

namespace Jalrinor.Cs
{
    public static class ClassHelper
    {
        public static T GetAttribute<T>(MemberInfo member) where T : Attribute
        {
            return Attribute.GetCustomAttribute(member, typeof(T), true) as T;
        }
    }
}
