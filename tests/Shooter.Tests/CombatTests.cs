/*
 * Covers spawning and hit blur. Spawns hand out prefabs until their count is used up, and the
 * spawn manager reports completion. The blur wrapper turns a hit's blur on briefly, then restores
 * the state that was set.
 */
using Jalrinor.Cs;
using UnityEngine;
using Xunit;

public class CombatTests : EngineFixture
{
    [Fact]
    public void AnOrderSpawnSpawnsItsPrefabsInOrderAtItsPlaceUntilTheManagerResetsIt()
    {
        GameObject go = new GameObject("spawn");
        go.transform.position = new Vector3(1, 2, 3);
        OrderCombatantSpawn spawn = go.AddComponent<OrderCombatantSpawn>();
        spawn.prefabPaths.Add("Prefabs/Enemy/A");
        spawn.prefabPaths.Add("Prefabs/Enemy/B");

        Assert.Equal("A(Clone)", spawn.Spawn().name);
        GameObject second = spawn.Spawn();
        Assert.Equal("B(Clone)", second.name);
        Assert.Equal(new Vector3(1, 2, 3), second.transform.position);
        // With both paths used, the spawn returns null until ResetSpawn on the manager restarts it
        // from the first path.
        Assert.Null(spawn.Spawn());

        SingletonScript<CombatantSpawnManager>.Instance.ResetSpawn();
        Assert.Equal("A(Clone)", spawn.Spawn().name);
    }

    [Fact]
    public void TheSpawnManagerIsDoneOnlyWhenEverySpawnHasSpawnedItsCount()
    {
        new GameObject("order").AddComponent<OrderCombatantSpawn>();
        RandomCombatantSpawn random = new GameObject("random").AddComponent<RandomCombatantSpawn>();
        // The empty order spawn does not hold the manager back: completion follows the random
        // spawn's second spawn.
        random.targetCount = 2;
        random.prefabPaths.Add("Prefabs/Enemy/A");
        CombatantSpawnManager manager = SingletonScript<CombatantSpawnManager>.Instance;

        random.Spawn();
        Assert.False(manager.IsSpawnDone());
        random.Spawn();
        Assert.True(manager.IsSpawnDone());
        Assert.Null(random.Spawn());
    }

    [Fact]
    public void TheBlurOfAHitLastsItsTimeThenGoesBackToTheBlurThatWasSet()
    {
        GameObject camera = new GameObject("PlayerCamera");
        BlurEffect blur = camera.AddComponent<BlurEffect>();
        BlurEffectWrapper wrapper = camera.AddComponent<BlurEffectWrapper>();
        blur.enabled = false;

        wrapper.Begin();
        Assert.True(blur.enabled);
        Engine.Frames(20);
        Assert.False(blur.enabled);

        // With Enabled set, the blur stays on after the hit's time instead of going off.
        wrapper.Enabled = true;
        wrapper.Begin();
        Engine.Frames(20);
        Assert.True(blur.enabled);
    }
}
