using System;

namespace jalriNor.Injectors
{
    /// <summary>
    /// A member or class the Injector hands to importers of its Key, else of its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class ExportAttribute : Attribute
    {
        public string Key { get; set; }

        public bool HasKey { get { return !string.IsNullOrEmpty(this.Key); } }
    }
}
