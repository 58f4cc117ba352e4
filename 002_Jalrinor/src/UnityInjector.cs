/*
 * Lets a scene wire GameObjects and components into the static Injector through lists edited in
 * the Inspector. Awake registers keyed exports and Start registers imports, so the exports from
 * every object's Awake in a loaded scene exist before any Start resolves imports. OnDestroy
 * unregisters the import targets first and the configured exports last. When inited is true, Awake
 * and Start register nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Injectors;
using System.Reflection;

public class UnityInjector : MonoBehaviour
{

    [System.Serializable]
    public class GoExporter
    {
        public string goName;
        public GameObject go;
    }
    [System.Serializable]
    public class CompExporter
    {
        public string goName;
        public string compType;
        public GameObject go;
    }
    [System.Serializable]
    public class GoImporter
    {
        public string goName;
        public GameObject go;
    }

    [System.Serializable]
    public class CompImporter
    {
        public string goName;
        public string compType;
        public string compMemberType;
        public GameObject go;
    }

    public bool inited = false;

    public List<GoExporter> goExporters;
    public List<CompExporter> compExporters;
    public List<GoImporter> goImporters;
    public List<CompImporter> compImporters;

    public void Awake()
    {
        if (!inited)
        {
            for (int i = 0; i < goExporters.Count; i++)
            {
                GoExporter exporter = goExporters[i];
                if (exporter.go == null) { continue; }

                ExportAttribute attr = new ExportAttribute();
                // A blank goName falls back to the GameObject's name and is written back into the
                // entry, e.g. an object named Player with no goName is exported under the key
                // Player.
                if (string.IsNullOrEmpty(exporter.goName))
                {
                    exporter.goName = exporter.go.name;
                }
                attr.Key = exporter.goName;

                Injector.AddExporter(exporter.go, attr);
            }
            for (int i = 0; i < compExporters.Count; i++)
            {
                CompExporter exporter = compExporters[i];
                if (exporter.go == null) { continue; }

                ExportAttribute attr = new ExportAttribute();
                if (string.IsNullOrEmpty(exporter.goName))
                {
                    exporter.goName = exporter.go.name;
                }
                attr.Key = exporter.goName;

                // The component is exported under the GameObject's key and not under its own type,
                // so importers must ask for that key.
                Component comp = exporter.go.GetComponentOrNew(exporter.compType);
                Injector.AddExporter(comp, attr);
            }
        }
    }
    public void Start()
    {
        if (!inited)
        {
            for (int i = 0; i < goImporters.Count; i++)
            {
                GoImporter importer = goImporters[i];
                if (importer.go == null) { continue; }

                // Each component on the GameObject, including its Transform, goes through
                // Injector.Add, so its own Import and Export attributes take effect.
                Component[] comps = importer.go.GetComponents(typeof(Component));
                for (int c = 0; c < comps.Length; c++)
                {
                    Injector.Add(comps[c]);
                }
            }
            for (int i = 0; i < compImporters.Count; i++)
            {
                CompImporter importer = compImporters[i];
                if (importer.go == null) { continue; }
                // Entries missing any of the three names are skipped, since the key, the component
                // and the member all come from them.
                if (string.IsNullOrEmpty(importer.goName)) { continue; }
                if (string.IsNullOrEmpty(importer.compType)) { continue; }
                if (string.IsNullOrEmpty(importer.compMemberType)) { continue; }

                ImportAttribute attr = new ImportAttribute();
                // The key is the target name, so this member is filled only from an exporter
                // registered with that key.
                attr.Key = importer.goName;

                Component comp = importer.go.GetComponentOrNew(importer.compType);

                // Takes the first member with that name. An unknown name leaves an empty array,
                // and indexing it throws.
                MemberInfo memberInfo = comp.GetType().GetMember(
                    importer.compMemberType)[0];
                Injector.AddImporter(comp, memberInfo, attr);
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < goImporters.Count; i++)
        {
            GoImporter importer = goImporters[i];
            if (importer.go == null) { continue; }

            Component[] comps = importer.go.GetComponents(typeof(Component));
            for (int c = 0; c < comps.Length; c++)
            {
                Injector.Remove(comps[c]);
            }
        }
        for (int i = 0; i < compImporters.Count; i++)
        {
            CompImporter importer = compImporters[i];
            if (importer.go == null) { continue; }
            if (string.IsNullOrEmpty(importer.goName)) { continue; }
            if (string.IsNullOrEmpty(importer.compType)) { continue; }
            if (string.IsNullOrEmpty(importer.compMemberType)) { continue; }

            // Looks up the component the same way Start did, so RemoveImporter gets the same
            // instance.
            Component comp = importer.go.GetComponentOrNew(importer.compType);
            Injector.RemoveImporter(comp);
        }
        for (int i = 0; i < goExporters.Count; i++)
        {
            GoExporter exporter = goExporters[i];
            if (exporter.go == null) { continue; }
            Injector.RemoveExporter(exporter.go);
        }
        for (int i = 0; i < compExporters.Count; i++)
        {
            CompExporter exporter = compExporters[i];
            if (exporter.go == null) { continue; }
            Component comp = exporter.go.GetComponent(exporter.compType);
            Injector.RemoveExporter(comp);
        }
    }
}
