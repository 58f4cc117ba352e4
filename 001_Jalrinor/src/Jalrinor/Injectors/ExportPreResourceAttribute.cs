using System;
using UnityEngine;

namespace jalriNor.Injectors
{
    /// <summary>
    /// A service asset exported before anything asks: the Injector loads it from Resources at its path.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportPreResourceAttribute : ExportPreAttribute
    {
        public readonly string path;

        public ExportPreResourceAttribute(string path)
        {
            this.path = path;
        }

        protected override object Load(Type type)
        {
            return Resources.Load(this.path, type);
        }
    }
}
