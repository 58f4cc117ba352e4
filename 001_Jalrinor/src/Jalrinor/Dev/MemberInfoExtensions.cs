/*
 * Reflection helpers that treat fields and properties alike. They check attributes with
 * inheritance included, read a member's type and set its value on an instance.
 */
using System;
using System.Reflection;

namespace Dev
{
    public static class MemberInfoExtensions
    {
        public static bool HasAttribute<T>(this MemberInfo memberInfo) where T : Attribute
        {
            return memberInfo.GetCustomAttributes(typeof(T), true).Length > 0;
        }

        public static T GetAttribute<T>(this MemberInfo memberInfo) where T : Attribute
        {
            object[] attributes = memberInfo.GetCustomAttributes(typeof(T), true);
            // When the attribute appears several times, only the first one returned is used.
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        public static Type GetMemberType(this MemberInfo memberInfo)
        {
            FieldInfo fieldInfo = memberInfo as FieldInfo;
            if (fieldInfo != null)
            {
                return fieldInfo.FieldType;
            }
            // Anything that is not a field is cast to PropertyInfo, so passing a method or event
            // throws InvalidCastException; SetMemberValue below does the same.
            return ((PropertyInfo)memberInfo).PropertyType;
        }

        public static void SetMemberValue(this MemberInfo memberInfo, object instance, object value)
        {
            FieldInfo fieldInfo = memberInfo as FieldInfo;
            if (fieldInfo != null)
            {
                fieldInfo.SetValue(instance, value);
            }
            else
            {
                ((PropertyInfo)memberInfo).SetValue(instance, value, null);
            }
        }
    }
}
