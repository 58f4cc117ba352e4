/*
 * Tells which property a remoting call message targets and reads the attributes on that property
 * or on the called method. Accessors are recognised by the names C# gives them, get_X and set_X.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using Jalrinor.Cs;

namespace Jalrinor.Aop
{
    public static class AopAttributeHelper
    {
        public static bool IsGetMethod(IMessage message)
        {
            IMethodMessage methodMessage = message as IMethodMessage;
            return methodMessage != null && methodMessage.MethodName.StartsWith("get_");
        }

        public static bool IsSetMethod(IMessage message)
        {
            IMethodMessage methodMessage = message as IMethodMessage;
            return methodMessage != null && methodMessage.MethodName.StartsWith("set_");
        }

        /// <summary>
        /// The property whose accessor the message calls, else null.
        /// </summary>
        public static PropertyInfo GetPropertyInfo(IMethodCallMessage message)
        {
            if (!IsGetMethod(message) && !IsSetMethod(message))
            {
                return null;
            }
            // Substring(4) drops the four-character prefix, so 'get_Volume' gives 'Volume'; the
            // lookup on the declaring type includes non-public and static properties.
            return message.MethodBase.DeclaringType.GetProperty(message.MethodName.Substring(4),
                BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The attribute T on the property whose accessor the message calls.
        /// </summary>
        public static T GetAttr<T>(IMethodCallMessage message) where T : Attribute
        {
            // Attributes inherited from base declarations count, since ClassHelper asks with
            // inherit set to true.
            return ClassHelper.GetAttribute<T>(GetPropertyInfo(message));
        }

        public static AopMethodAttribute GetMethodAttr(IMethodCallMessage message)
        {
            // Reads from the called method itself, so unlike GetAttr it applies to any call,
            // accessor or not.
            return ClassHelper.GetAttribute<AopMethodAttribute>(message.MethodBase);
        }
    }
}
