using System;

namespace jalriNor.Injectors
{
    /// <summary>
    /// A service class exported before anything asks: the Injector makes one when it starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportPreAttribute : ExportAttribute
    {
        /// <summary> Exports the service of every class marked ExportPre (or ExportPreResource). </summary>
        public static void LoadServices()
        {
            Type[] types = typeof(ExportPreAttribute).Assembly.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                object[] attrs = types[i].GetCustomAttributes(typeof(ExportPreAttribute), false);
                if (attrs.Length == 0) { continue; }

                ExportPreAttribute attr = (ExportPreAttribute)attrs[0];
                object service = attr.Load(types[i]);
                if (service != null)
                {
                    Injector.AddExporter(service, attr);
                }
            }
        }

        protected virtual object Load(Type type)
        {
            return Activator.CreateInstance(type);
        }
    }
}
