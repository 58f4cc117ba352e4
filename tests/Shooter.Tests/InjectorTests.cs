/*
 * Checks how the static Injector matches imports to exports. A keyed import is filled only by the
 * export with that key, and a plain import is filled by an export of its type. An array import is
 * filled by every export of its type, in the order they were added. An import left empty is filled
 * when a matching export is added later. The Unity test builds an inactive GameObject, fills its
 * UnityInjector lists, and only then activates it, so the components wake with their lists already
 * set; destroying the object must withdraw its exports.
 */
using System.Collections.Generic;
using jalriNor.Injectors;
using UnityEngine;
using Xunit;

public class InjectorTests : EngineFixture
{
    public class Service { }

    public class Other { }

    public class User
    {
        /// <summary>
        /// Filled only by the export added with Key "injector-rule"; the unkeyed Service export
        /// must not reach it.
        /// </summary>
        [Import(Key = "injector-rule")]
        public Service byKey;

        [Import]
        public Service byType;

        /// <summary>
        /// An array import: it takes the keyed and unkeyed exports alike, in order of adding, and
        /// is rebuilt as exports are added or removed.
        /// </summary>
        [Import]
        public Service[] all;

        /// <summary>
        /// A property import rather than a field; no Other exists when the User is added, so it
        /// stays null until one is exported.
        /// </summary>
        [Import]
        public Other later { get; set; }
    }

    public class LateService { }

    public class LateUser
    {
        [Import(Key = "injector-late")]
        public LateService byKey;
    }

    [Fact]
    public void KeyedImportIsFilledByItsKeyedExportThatComesLater()
    {
        LateUser user = new LateUser();
        // The import is registered before any export exists, so adding the keyed exporter
        // afterwards must reach back into the already added user.
        Injector.Add(user);
        LateService keyed = new LateService();
        Injector.AddExporter(keyed, new ExportAttribute { Key = "injector-late" });
        Assert.Same(keyed, user.byKey);
    }

    [Fact]
    public void InjectorTestOnAUnityInjectorImportsByKeyAndTypeExportsItsTransformAndLoadsItsServices()
    {
        GameObject test = new GameObject("Test");
        GameObject transformTest = new GameObject("transformTest");
        Animation animationTest = new GameObject("animationTest").AddComponent<Animation>();
        Transform exported = new GameObject("exported").transform;

        GameObject host = new GameObject("InjectorTest");
        // Inactive, so the components added below don't run Awake until activation, after their
        // lists have been set.
        host.SetActive(false);
        InjectorTest injected = host.AddComponent<InjectorTest>();
        injected.transformTestExport = exported;
        UnityInjector injector = host.AddComponent<UnityInjector>();
        // Exports the whole GameObject test, plus the components named by compType on
        // transformTest and animationTest, which InjectorTest's fields then take in by type.
        injector.goExporters = new List<UnityInjector.GoExporter> { new UnityInjector.GoExporter { go = test } };
        injector.compExporters = new List<UnityInjector.CompExporter>
        {
            new UnityInjector.CompExporter { compType = "Transform", go = transformTest },
            new UnityInjector.CompExporter { compType = "Animation", go = animationTest.gameObject },
        };
        injector.goImporters = new List<UnityInjector.GoImporter> { new UnityInjector.GoImporter { go = host } };
        injector.compImporters = new List<UnityInjector.CompImporter>
        {
            new UnityInjector.CompImporter { goName = "transformTest", compType = "InjectorTest", compMemberType = "transformTestImport", go = host },
        };
        host.SetActive(true);
        Engine.Frames(2);

        Assert.Same(test, injected.test);
        Assert.Same(transformTest.transform, injected.transformTest);
        Assert.Same(animationTest, injected.animationTest);
        Assert.Same(transformTest.transform, injected.transformTestImport);
        // transformTestExport is exported under its field name from InjectorTest, using the value
        // assigned before activation.
        Assert.Same(exported, Injector.GetFirst("transformTestExport"));
        Assert.NotNull(injected.MyService1);
        Assert.Same(injected.MyService1, injected.MyService2);
        // The same service instance must fill both MyService fields, and a TestScriptableObject
        // asset named TestData must be exported.
        Assert.Equal("TestData", Injector.GetFirst<TestScriptableObject>().name);

        Object.Destroy(host);
        // Object.Destroy takes effect at the end of the frame, so one frame runs before checking
        // that the host's exports were withdrawn.
        Engine.Frame();
        Assert.False(Injector.HasExporter("Test"));
        Assert.False(Injector.HasExporter("transformTestExport"));
    }

    [Fact]
    public void KeyedImportTakesOnlyItsKeyAndPlainImportTakesByTypeAlsoWhenExportedLater()
    {
        Service plain = new Service(), keyed = new Service();
        Injector.AddExporter(plain, new ExportAttribute());
        Injector.AddExporter(keyed, new ExportAttribute { Key = "injector-rule" });
        User user = new User();
        Injector.Add(user);
        Assert.Same(keyed, user.byKey);
        Assert.Same(plain, user.byType);
        Assert.Equal(new[] { plain, keyed }, user.all);
        Assert.Null(user.later);

        Other other = new Other();
        Injector.AddExporter(other, new ExportAttribute());
        Assert.Same(other, user.later);

        // the collection takes a later export, and lets it go when it is removed
        Service late = new Service();
        Injector.AddExporter(late, new ExportAttribute());
        Assert.Equal(new[] { plain, keyed, late }, user.all);
        Injector.RemoveExporter(late);
        Assert.Equal(new[] { plain, keyed }, user.all);
    }
}
