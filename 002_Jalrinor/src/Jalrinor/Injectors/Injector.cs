/*
 * Keeps a static registry of exported objects and of the members that import them, and wires them
 * together by reflection. Add scans an object's public instance fields and properties. Values
 * marked Export go into the exporter list, and so does the object itself when its type carries
 * Export. Members marked Import become importers that are filled at once from matching exports.
 * Matching is by key when one is set and otherwise by type assignability, with array and
 * IEnumerable members collecting every match. Adding or removing an exporter pushes the change
 * into each matching importer, and the lookup methods at the end read the same exporter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace jalriNor.Injectors
{
    using Dev;

    /// <summary>
    /// All state is static, so every caller shares one set of exporters and importers, and nothing
    /// here locks the lists.
    /// </summary>
    public class Injector
    {
        // Keeping track of importers / exporters
        // Importers are a list because they are less likely to be added / removed
        // and will always need to be looked up.
        private static readonly List<Importer> importers = new List<Importer>();

        // Exporters are usually less frequently looked up
        // and will need rapid adding / removing
        private static readonly List<Exporter> exporters = new List<Exporter>();

        #region _LoadUpdateExports_ ///////////////////////////////////////////
        // These static methods are preloading exports, static or not, 
        // from attributes in Assembly-C-Sharp / Assembly-Firstpass.
        static Injector()
        {
            // A static constructor runs before any static member is first used, so the preloaded
            // exports are in place before the first lookup or Add.
            ExportPreAttribute.LoadServices();
        }
        #endregion ////////////////////////////////////////////////////////////

        /// <summary>
        /// Finds the exporters for an import. A non-empty key takes precedence and ignores the
        /// type: only keyed exporters with that exact key match. With a null or empty key the test
        /// is by type only, so keyed exporters match too. For example, an exporter of type Foo
        /// fills an import of IFoo when Foo implements IFoo. The result is lazy and walks the live
        /// list in the order the exporters were added.
        /// </summary>
        private static IEnumerable<Exporter> GetExporters(Type memberType, string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                return exporters.Where(o => o.HasKey && o.Key == key);
            }
            else
            {
                return exporters.Where(o =>
                    // This is the importer's type.
                    // The exporter can be:
                    memberType ==
                        // The same type
                        o.type ||
                    // Or can be cast to this type
                        memberType.IsAssignableFrom(o.type));
            }
        }
        /// <summary>
        /// Works the other way from GetExporters and finds the importers that should receive
        /// export. A keyed exporter reaches only importers with the same key. An unkeyed exporter
        /// is tested by type against all importers, keyed ones included.
        /// </summary>
        private static IEnumerable<Importer> GetImporters(Exporter export)
        {
            if (export.HasKey)
            {
                return importers.Where(o =>
                    o.HasKey && o.Key == export.Key);
            }
            else
            {
                // For collection members the element type or first generic argument is tested, so
                // an IFoo[] or IEnumerable<IFoo> importer matches an exporter of type Foo.
                return importers.Where(o =>
                {
                    return
                        // This is the exporter type.
                        // The importer can be:
                        o.memberType ==
                            // The same type
                            export.type ||
                        // Or is assignable from this type
                            o.memberType.IsAssignableFrom(export.type) ||
                        // It could be an array of anything
                            (o.memberType.IsArray &&
                             o.memberType.GetElementType().IsAssignableFrom(export.type)) ||
                        // Or an IEnumerable / List of anything.
                            (o.memberType.IsGenericType &&
                             o.memberType.GetGenericArguments().First()
                                 .IsAssignableFrom(export.type));
                });
            }
        }

        /// <summary>
        /// Registers instance both ways. Exports come first, so imports that match the object's own
        /// exports, or its exported members, receive them in this same call. Member values are read
        /// only once, here.
        /// </summary>
        public static void Add(object instance)
        {
            // Check exporters
            var fieldExports = instance.GetType().GetFields(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ExportAttribute>()).ToArray();
            var propertyExports = instance.GetType().GetProperties(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ExportAttribute>()).ToArray();
            for (int i = 0; i < fieldExports.Length; i++)
            {
                AddExporter(fieldExports[i].GetValue(instance),
                    fieldExports[i].GetAttribute<ExportAttribute>());
            }
            for (int i = 0; i < propertyExports.Length; i++ )
            {
                AddExporter(propertyExports[i].GetValue(instance, null),
                    propertyExports[i].GetAttribute<ExportAttribute>());
            }

            // The instance itself becomes an exporter only when its type carries ExportAttribute;
            // otherwise this call adds nothing.
            AddExporter(instance);

            // Check importers
            var fieldImports = instance.GetType().GetFields(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            var propertyImports = instance.GetType().GetProperties(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            // Each imported member is filled right away from the exports already registered, and
            // stays registered so it receives later ones.
            for (int i = 0; i < fieldImports.Length; i++)
            {
                AddImporter(instance, fieldImports[i],
                    fieldImports[i].GetAttribute<ImportAttribute>());
            }
            for (int i = 0; i < propertyImports.Length; i++)
            {
                AddImporter(instance, propertyImports[i],
                    propertyImports[i].GetAttribute<ImportAttribute>());
            }
        }
        /// <summary>
        /// Undoes Add. Exporters are matched by reference to the values the export members hold
        /// now, so a member reassigned after Add leaves its first value registered.
        /// </summary>
        public static void Remove(object instance)
        {
            // Check exporters
            var fieldExports = instance.GetType().GetFields(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ExportAttribute>()).ToArray();
            var propertyExports = instance.GetType().GetProperties(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ExportAttribute>()).ToArray();
            for (int i = 0; i < fieldExports.Length; i++)
            {
                RemoveExporter(fieldExports[i].GetValue(instance));
            }
            for (int i = 0; i < propertyExports.Length; i++)
            {
                RemoveExporter(propertyExports[i].GetValue(instance, null));
            }

            // Exports are removed before importers, so the importers owned by instance are still
            // updated or cleared while its exports go away.
            RemoveExporter(instance);

            // Check importers
            var fieldImports = instance.GetType().GetFields(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            var propertyImports = instance.GetType().GetProperties(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            // RemoveImporter drops every importer owned by instance, so one call covers all of its
            // imported members.
            for (int i = 0; i < fieldImports.Length; i++)
            {
                RemoveImporter(instance);
            }
            for (int i = 0; i < propertyImports.Length; i++)
            {
                RemoveImporter(instance);
            }
        }

        /// <summary>
        /// Registers instance only when its own type carries ExportAttribute, then pushes it into
        /// every matching importer. Arrays and generic types are refused with an error. A repeated
        /// add is logged but still appended, so the same object can be listed twice.
        /// </summary>
        public static void AddExporter(object instance)
        {
            var t = instance.GetType();
            if (t.IsGenericType || t.IsArray)
            {
                Logger.E("Generics and Arrays are not valid exports. Export individually or a container.");
                return;
            }
            if (exporters.Any(o => o.instance == instance))
            {
                Logger.D("Export is being added multiple times ! " + instance.GetType());
            }

            var attr = t.GetAttribute<ExportAttribute>();
            if (attr != null)
            {
                Exporter exporter = new Exporter(instance, t, attr);
                exporters.Add(exporter);
                var importers = GetImporters(exporter);
                foreach (var importer in importers)
                {
                    importer.Update(instance);
                }
            }
        }
        /// <summary>
        /// Same as AddExporter(object), but the caller supplies the attribute, so the value's type
        /// itself needs no ExportAttribute; Add uses this for exported member values.
        /// </summary>
        public static void AddExporter(object instance, ExportAttribute attr)
        {
            // An export member holding null is skipped without a log.
            if (instance == null) { return; }
            var t = instance.GetType();
            if (t.IsGenericType || t.IsArray)
            {
                Logger.E("Generics and Arrays are not valid exports. Export individually or a container.");
                return;
            }
            if (exporters.Any(o => o.instance == instance))
            {
                Logger.D("Export is being added multiple times ! " + instance.GetType());
            }

            Exporter exporter = new Exporter(instance, t, attr);
            exporters.Add(exporter);
            var importers = GetImporters(exporter);
            foreach (var importer in importers)
            {
                importer.Update(instance);
            }
        }

        /// <summary>
        /// Takes out every registration of instance. Each importer that matched one of them then
        /// gets the first remaining exporter that fits its type and key, or is cleared when none is
        /// left. A collection importer ignores the argument and rebuilds its array from what
        /// remains.
        /// </summary>
        public static void RemoveExporter(object instance)
        {
            // The matches are copied to an array before RemoveAll, so they can still be used to
            // find the affected importers. Replacements are looked up only after the removed
            // entries are gone, so a removed export is never chosen again.
            var toRemove = exporters.Where(o => o.instance == instance).ToArray();
            exporters.RemoveAll(o => o.instance == instance);
            for (int i = 0; i < toRemove.Length; i++)
            {
                Exporter export = toRemove[i];
                var importers = GetImporters(export);
                foreach (var importer in importers)
                {
                    var other = GetExporters(importer.memberType, importer.Key).FirstOrDefault();
                    if (other != null) { importer.Update(other.instance); }
                    else { importer.Clear(); }
                }
            }
        }

        /// <summary>
        /// Remembers which object owns the member and the member's declared type; Clear and Update
        /// do nothing until a subclass overrides them.
        /// </summary>
        public class Importer
        {
            public object instance;
            public Type memberType;

            public ImportAttribute import;
            public string Key { get { return import == null ? null : import.Key; } }
            public bool HasKey { get { return import == null ? false : import.HasKey; } }

            public Importer() { }

            public virtual void Clear() { }
            public virtual void Update(object obj) { }
        }
        /// <summary>
        /// Importer for a single field or property: Update writes the given export straight into
        /// the member, and Clear writes null.
        /// </summary>
        public class MemberInfoImporter : Importer
        {
            public readonly MemberInfo member;
            public MemberInfoImporter(
                object instance, Type memberType, MemberInfo member,
                ImportAttribute import)
            {
                this.instance = instance;
                this.memberType = memberType;

                this.member = member;

                this.import = import;
            }

            public override void Clear()
            {
                member.SetMemberValue(instance, null);
            }

            public override void Update(object obj)
            {
                member.SetMemberValue(instance, obj);
            }
        }

        // An array or IEnumerable import: set from the exports there are when it is added, and anew when one is added or removed later.
        public class CollectionImporter : MemberInfoImporter
        {
            public readonly Type elementType;
            public CollectionImporter(
                object instance, Type memberType, MemberInfo member,
                ImportAttribute import, Type elementType)
                : base(instance, memberType, member, import)
            {
                this.elementType = elementType;
            }

            public override void Clear()
            {
                Update(null);
            }

            /// <summary>
            /// Ignores obj and rebuilds the whole array from the current exporters of elementType
            /// and Key, so any add or remove yields a fresh array. With no exports left the member
            /// gets an empty array, not null, and Clear gives the same result.
            /// </summary>
            public override void Update(object obj)
            {
                // ConvertTo passes interface elements through unchanged and sends other element
                // types through Convert.ChangeType.
                var instances = GetExporters(elementType, Key)
                    .Select(o => ConvertTo(o.instance, elementType)).ToArray();
                // Array.CreateInstance makes a typed array, e.g. IFoo[] rather than object[], so
                // it can be assigned to an IFoo[] or IEnumerable<IFoo> member.
                var value = Array.CreateInstance(elementType, instances.Length);
                Array.Copy(instances, value, instances.Length);
                member.SetMemberValue(instance, value);
            }
        }

        /// <summary>
        /// One registered export: the object, the type it was registered under, and its attribute,
        /// whose key decides key-based matching.
        /// </summary>
        public class Exporter
        {
            public object instance;
            public Type type;

            public ExportAttribute export;
            public string Key { get { return export == null ? null : export.Key; } }
            public bool HasKey { get { return export == null ? false : export.HasKey; } }

            public Exporter(object instance, Type type, ExportAttribute export)
            {
                this.instance = instance;
                this.type = type;

                this.export = export;
            }
        }

        /// <summary>
        /// Adds no overrides, so Clear and Update stay no-ops.
        /// </summary>
        public class GoImporter : Importer
        {
            public GoImporter() { }
        }

        /// <summary>
        /// Registers only the imports of instance, not its exports; each member is filled from the
        /// exports already present.
        /// </summary>
        public static void AddImporter(object instance)
        {
            var fieldImports = instance.GetType().GetFields(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            var propertyImports = instance.GetType().GetProperties(
                    BindingFlags.Public | BindingFlags.Instance)
                .Where(o => o.HasAttribute<ImportAttribute>()).ToArray();
            for (int i = 0; i < fieldImports.Length; i++)
            {
                AddImporter(instance, fieldImports[i],
                    fieldImports[i].GetAttribute<ImportAttribute>());
            }
            for (int i = 0; i < propertyImports.Length; i++)
            {
                AddImporter(instance, propertyImports[i],
                    propertyImports[i].GetAttribute<ImportAttribute>());
            }
        }
        /// <summary>
        /// Chooses the importer kind from the member's declared type. Arrays and generic interfaces
        /// such as IEnumerable&lt;T&gt; get a CollectionImporter that is filled at once. Generic
        /// classes such as List&lt;T&gt; are refused with an error and not registered. Anything
        /// else becomes a single import.
        /// </summary>
        public static void AddImporter(object instance, MemberInfo memberInfo,
            ImportAttribute import)
        {
            Type type = memberInfo.GetMemberType();

            if (type.IsArray)
            {
                var importer = new CollectionImporter(instance, type, memberInfo, import, type.GetElementType());
                importer.Update(null);
                importers.Add(importer);
            }
            else if (type.IsGenericType)
            {
                // Only the first generic argument is used as the element type.
                var t = type.GetGenericArguments().First();
                if (type.IsInterface)
                {
                    var importer = new CollectionImporter(instance, type, memberInfo, import, t);
                    importer.Update(null);
                    importers.Add(importer);
                }
                else
                {
                    Logger.E("Injecting into non-Array / non-IEnumerable not supported.");
                }
            }
            else
            {
                // A single import takes the first matching exporter in registration order. When
                // there is none, the member keeps its current value. The importer is registered
                // either way, so a later AddExporter can fill it.
                var exports = GetExporters(type, import.Key);
                var export = exports.FirstOrDefault();
                if (export != null)
                {
                    memberInfo.SetMemberValue(instance, export.instance);
                }

                var importer = new MemberInfoImporter(instance, type,
                    memberInfo, import);
                importers.Add(importer);
            }
        }
        /// <summary>
        /// Prepares an export to be an element of a typed array. Interfaces need no conversion,
        /// because the export already matched by assignability.
        /// </summary>
        private static object ConvertTo(object instance, Type type)
        {
            // Conversion in the case of interfaces
            if (type.IsInterface)
            {
                return instance;
            }
            return Convert.ChangeType(instance, type);
        }

        /// <summary>
        /// Removes every importer whose owner is instance; members that were already set keep their
        /// values.
        /// </summary>
        public static void RemoveImporter(object instance)
        {
            importers.RemoveAll(o => o.instance == instance);
        }

       #region _Has_GetFirst_GetAll_ //////////////////////////////////////////
        public static bool HasExporter<T>()
        {
            Type key = typeof(T);
            return HasExporter(key);
        }
        /// <summary>
        /// Type lookup with no key: true when any exporter, keyed or not, was registered under t or
        /// under a type assignable to t.
        /// </summary>
        public static bool HasExporter(Type t)
        {
            return exporters.Any(
                o => o.type == t ||
                    t.IsAssignableFrom(o.type));
        }
        public static T GetFirst<T>()
        {
            return (T)GetFirst(typeof(T));
        }
        /// <summary>
        /// Returns the first exporter registered for t, or null when there is none. More than one
        /// match is logged but is not an error. GetFirst&lt;T&gt; casts this result, so a missing
        /// reference-type export comes back as null.
        /// </summary>
        public static object GetFirst(Type t)
        {
            var items = GetExporters(t, null).ToArray();
            if (items.Count() > 1)
            {
                Logger.D("Multiple exports of type : " + t);
            }
            if (!items.Any()) { return null; }
            return items.First().instance;
        }
        public static IEnumerable<T> GetAll<T>()
        {
            return GetAll(typeof(T)).Cast<T>();
        }
        /// <summary>
        /// The matches are copied into an array, so later Add or Remove calls do not change a
        /// result already returned.
        /// </summary>
        public static IEnumerable<object> GetAll(Type t)
        {
            return GetExporters(t, null).Select(o => o.instance).ToArray();
        }

        // Keys
        public static bool HasExporter(string key)
        {
            return exporters.Any(
                o => o.HasKey && o.Key == key);
        }
        public static T GetFirst<T>(string key)
        {
            return (T)GetFirst(key);
        }
        /// <summary>
        /// Key lookup compares the exact key and ignores the type; only keyed exporters are
        /// considered.
        /// </summary>
        public static object GetFirst(string key)
        {
            var items = exporters.Where(
                o => o.HasKey && o.Key == key).ToArray();
            if (items.Count() > 1)
            {
                Logger.D("Multiple exports of key : " + key);
            }
            if (!items.Any()) { return null; }
            return items.First().instance;
        }
        public static IEnumerable<T> GetAll<T>(string key)
        {
            return GetAll(key).Cast<T>();
        }
        public static IEnumerable<object> GetAll(string key)
        {
            return exporters.Where(
                o => o.HasKey && o.Key == key).Select(o => o.instance).ToArray();
        }
        #endregion ////////////////////////////////////////////////////////////
    }
}
