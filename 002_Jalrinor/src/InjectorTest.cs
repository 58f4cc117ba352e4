/*
 * Declares a MonoBehaviour whose members carry Import and Export attributes, including a nested
 * MyService marked ExportPre. Also declares a TestScriptableObject marked ExportPreResource that
 * lazily loads its shared instance from the Resources asset named TestData.
 */
using System.Collections.Generic;
using UnityEngine;

using jalriNor.Injectors;
using Dev;

public class InjectorTest : MonoBehaviour
{
    [Import(Key = "Test")]
    public GameObject test;
    [Import(Key = "transformTest")]
    public Transform transformTest;

    [Import(Key = "animationTest")]
    public Animation animationTest;

    /// <summary>
    /// With no key the injector matches by type, and a single-value import takes the first matching
    /// exporter, so both properties receive the same MyService.
    /// </summary>
    [Import]
    public MyService MyService1 { get; set; }

    [Import]
    public MyService MyService2 { get; set; }

    [Export(Key = "transformTestExport")]
    public Transform transformTestExport;

    public Transform transformTestImport;

    void Start()
    {
        var scrObj = ScriptableObject.CreateInstance<TestScriptableObject>();
    }

    [ExportPre]
    public class MyService
    {
        public int testInt;
        public static readonly MyService sMyService = new MyService();

        public MyService()
        {
            Dev.Log.D("???");
        }
    }
}

[ExportPreResource("TestData")]
public class TestScriptableObject : ScriptableObject
{
    private static TestScriptableObject _instance = null;
    /// <summary>
    /// If Resources.Load finds no such asset, the as-cast yields null, _instance stays null, and
    /// the next access tries loading again.
    /// </summary>
    public static TestScriptableObject Instance { get { return 
        _instance ?? (_instance = Create()); } }

    private static TestScriptableObject Create()
    {
        return Resources.Load("TestData", typeof(TestScriptableObject)) as TestScriptableObject;
    }

    public List<int> intList;
}
