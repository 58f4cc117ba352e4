using System;

namespace jalriNor.Injectors
{
    /// <summary>
    /// A member the Injector fills with an export: the one of its Key, else one of its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class ImportAttribute : Attribute
    {
        public string Key { get; set; }

        public bool HasKey { get { return !string.IsNullOrEmpty(this.Key); } }
    }
}
