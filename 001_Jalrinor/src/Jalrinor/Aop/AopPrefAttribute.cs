using System;

namespace Jalrinor.Aop
{
    /// <summary>
    /// The PlayerPrefs key and default value of a property kept by PrefMessageHandler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AopPrefAttribute : Attribute
    {
        public string Key { get; set; }

        public object DefaultValue { get; set; }
    }
}
