/*
 * Checks the boot-time helpers against the test engine: scene loading through SceneManager,
 * singleton lifetimes across a level load, finding inactive objects, and event delivery.
 */
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Events;
using UnityEngine;
using Xunit;

public class BootTests : EngineFixture
{
    class RecordingSceneLoading : SceneLoading
    {
        /// <summary>
        /// Static so the instance created inside the scene factory records where the test can read
        /// it; cleared at the start of the test because it outlives each run.
        /// </summary>
        public static readonly List<string> calls = new List<string>();

        public override void OnStartLoading() { calls.Add("start"); }

        public override void OnProgressLoading(float progress) { calls.Add("progress"); }
    }

    [Fact]
    public void SceneLoadingLoadsItsDefaultSceneThroughSceneManager()
    {
        RecordingSceneLoading.calls.Clear();
        Engine.Scenes["Loading"] = () => new GameObject("SceneLoading").AddComponent<RecordingSceneLoading>().defaultLoading = "Main";
        Engine.Scenes["Main"] = () => new GameObject("MainMarker");
        // With no target level set, the loader is expected to fall back to its defaultLoading,
        // Main.
        Jalrinor.Scenes.SceneManager.Instance.targetLevelName = null;

        Application.LoadLevel("Loading");
        Engine.Frames(3);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("MainMarker"));
        Assert.Null(GameObject.Find("SceneLoading"));
        // Exactly one progress callback is expected across the three frames.
        Assert.Equal(new[] { "start", "progress" }, RecordingSceneLoading.calls);
    }

    class Service : Singleton<Service> { }

    class Kept : SingletonScript<Kept>
    {
        /// <summary>
        /// The test expects this instance to survive the level load, while PerScene is replaced by
        /// a new one.
        /// </summary>
        public Kept() { IsDontDestroy = true; }
    }

    class PerScene : SingletonScript<PerScene> { }

    [Fact]
    public void SingletonsAreOneInstanceAndSingletonScriptsLiveOnTheirObject()
    {
        Assert.Same(Service.Instance, Service.Instance);
        Engine.Scenes["Next"] = () => { };

        Kept kept = Kept.Instance;
        PerScene perScene = PerScene.Instance;
        Assert.Equal("_Kept", kept.gameObject.name);
        Assert.Same(kept, Kept.Instance);

        Application.LoadLevel("Next");
        Engine.Frame();

        Assert.Same(kept, Kept.Instance);
        // Unity's overloaded == reports a destroyed object as null even though the C# reference is
        // still held, which is why Assert.Null is not used here.
        Assert.True(perScene == null);
        Assert.NotSame(perScene, PerScene.Instance);
        Assert.Equal("_PerScene", PerScene.Instance.gameObject.name);
    }

    [Fact]
    public void GameObjectPoolFindsAnInactiveObjectByName()
    {
        GameObject panel = new GameObject("panel");
        GameObject hidden = new GameObject("hidden_button");
        hidden.transform.parent = panel.transform;
        hidden.SetActive(false);

        // GameObject.Find skips inactive objects, so only the pool's lookup returns it.
        Assert.Null(GameObject.Find("hidden_button"));
        Assert.Same(hidden, GameObjectPool.Instance.Find("hidden_button"));
    }

    class Ping : IEvent
    {
        public int value;
    }

    [Fact]
    public void EventManagerDeliversToRegisteredListenersUntilUnregistered()
    {
        List<int> seen = new List<int>();
        System.Action<Ping> listener = p => seen.Add(p.value);
        EventManager.Instance.Register(listener);

        EventManager.Instance.Post(new Ping { value = 1 });
        EventManager.Instance.Unregister(listener);
        EventManager.Instance.Post(new Ping { value = 2 });

        // The second post comes after Unregister, so only 1 is seen.
        Assert.Equal(new[] { 1 }, seen);
    }
}
