/*
 * Marks a method for AopAttributeHelper.GetMethodAttr to read from a call.
 */
using System;

namespace Jalrinor.Aop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AopMethodAttribute : Attribute
    {
        public string Test { get; set; }
    }
}
