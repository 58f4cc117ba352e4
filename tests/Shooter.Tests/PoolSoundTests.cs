/*
 * Tests the game's sound manager queues and its two object pools. NewSoundManager builds a manager
 * whose child audio sources carry clips of a given length, each named after its clip. Each test
 * calls Loop, PlayMusic, PlayEffect, PlayEffectQueue or WarmUp, runs engine frames, and checks
 * which sources play and what currentMusics and currentEffects hold. Judging by the frame comments
 * in these tests, 3 frames are 0.1 s, so 40 frames are about 1.3 s, past a clip of 1 s.
 */
using System.Linq;
using Jalrinor.Cs;
using UnityEngine;
using Xunit;

public class PoolSoundTests : EngineFixture
{
    // The game's plain sound manager, its audio sources children named like their clips, as the scene holds them.
    static SoundManager NewSoundManager(float length, params string[] names)
    {
        SoundManager manager = new GameObject("_SoundManager").AddComponent<SoundManager>();
        foreach (string name in names)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = manager.transform;
            AudioSource source = child.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = name, length = length };
            manager.audioSources.Add(source);
        }
        return manager;
    }

    static AudioSource Source(SoundManager manager, string name)
    {
        return manager.audioSources.First(s => s.name == name);
    }

    [Fact]
    public void MusicQueueKeepsThreeAndStopsTheOldestAndAClipThatEnds()
    {
        SoundManager manager = NewSoundManager(1f, "m1", "m2", "m3", "m4");
        manager.Loop("m1");
        manager.Loop("m2");
        // m1 to m3 are looped and m4 is not, so after the clips end only m4 has a reason to leave
        // the queue.
        manager.Loop("m3");

        manager.PlayMusic("m1");
        manager.PlayMusic("m2");
        manager.PlayMusic("m3");
        manager.PlayMusic("m4");

        // The fourth PlayMusic pushes out m1, the oldest, even though it loops, because the queue
        // holds three.
        Assert.False(manager.IsPlaying("m1"));
        Assert.Equal(new[] { "m2", "m3", "m4" }, manager.currentMusics.Select(s => s.name));

        Engine.Frames(40);

        // About 1.3 s later the 1 s clip m4 has ended and left the queue, while looped m2 and m3
        // stay.
        Assert.Equal(new[] { "m2", "m3" }, manager.currentMusics.Select(s => s.name));
        Assert.True(manager.IsPlaying("m2"));
    }

    [Fact]
    public void EffectQueueKeepsThirtyAndAnEffectLeavesItWhenItsClipEndsUnlessLooped()
    {
        string[] names = Enumerable.Range(0, 31).Select(i => "fx" + i).ToArray();
        SoundManager manager = NewSoundManager(1f, names);
        // Only the last of the 31 effects loops.
        manager.Loop("fx30");

        foreach (string name in names)
        {
            manager.PlayEffect(name);
        }

        // The 31st play drops fx0, so fx1 becomes the oldest of the thirty.
        Assert.False(manager.IsPlaying("fx0"));
        Assert.Equal(30, manager.currentEffects.Count);
        Assert.Equal("fx1", manager.currentEffects[0].name);

        Engine.Frames(40);

        // After the 1 s clips end, only the looped fx30 remains queued and still plays.
        Assert.Equal(new[] { "fx30" }, manager.currentEffects.Select(s => s.name));
        Assert.True(manager.IsPlaying("fx30"));
    }

    [Fact]
    public void EffectQueuePlaysEachAfterThePreviousClip()
    {
        SoundManager manager = NewSoundManager(0.5f, "fx_double", "fx_triple");

        manager.PlayEffectQueue("fx_double", "fx_triple");

        Engine.Frames(3);      // 0.1 s
        Assert.False(manager.IsPlaying("fx_double"));
        Engine.Frames(6);      // 0.3 s: the first starts at 0.2 s
        Assert.True(manager.IsPlaying("fx_double"));
        Assert.False(manager.IsPlaying("fx_triple"));
        Engine.Frames(15);     // 0.8 s: the second starts at 0.2 s + 0.5 s
        Assert.True(manager.IsPlaying("fx_triple"));
    }

    [Fact]
    public void PositionalEffectsPlayPooledCopiesAtTheirPositionAndGiveThemBack()
    {
        SoundManager manager = NewSoundManager(1f, "fx_hit1");
        // WarmUp fills a recycle pool for this clip up to its max and parents the pool under the
        // manager.
        manager.WarmUp("fx_hit1");
        AudioSourceRecycle recycle = manager.audioSourceRecycles.Single();
        Assert.Equal(recycle.max, recycle.recycleItems.Count);
        Assert.Same(manager.transform, recycle.transform.parent);

        manager.PlayEffect("fx_hit1", new Vector3(1, 2, 3));
        manager.PlayEffect("fx_hit1", new Vector3(4, 5, 6));
        Engine.Frame();

        AudioSourceRecycle.AudioRecycleItem[] used = recycle.recycleItems.Where(r => r.IsUsing()).ToArray();
        Assert.Equal(2, used.Length);
        Assert.Equal(new Vector3(1, 2, 3), used[0].audio.transform.position);
        Assert.Equal(new Vector3(4, 5, 6), used[1].audio.transform.position);
        Assert.True(used[0].audio.isPlaying && used[1].audio.isPlaying);
        // Positional plays use pooled copies, not the named source, yet both copies are counted in
        // currentEffects.
        Assert.False(manager.IsPlaying("fx_hit1"));
        Assert.Equal(2, manager.currentEffects.Count);

        Engine.Frames(35);

        // About 1.17 s after the 1 s clips started, both copies are back in the pool and the pool
        // size is unchanged, so the items are kept for reuse.
        Assert.DoesNotContain(recycle.recycleItems, r => r.IsUsing() || r.audio.isPlaying);
        Assert.Empty(manager.currentEffects);
        Assert.Equal(recycle.max, recycle.recycleItems.Count);
    }

    [Fact]
    public void GameObjectRecycleHandsOutFreeCopiesUpToMaxAndTakesThemBack()
    {
        GameObjectRecycle recycle = new GameObject("enemy_recycle").AddComponent<GameObjectRecycle>();
        recycle.origGo = new GameObject("enemy");
        recycle.max = 2;

        GameObjectRecycle.GoRecycleItem first = recycle.Retain();
        GameObjectRecycle.GoRecycleItem second = recycle.Retain();

        Assert.NotSame(first.go, second.go);
        Assert.NotSame(recycle.origGo, first.go);
        Assert.Same(recycle.transform, first.go.transform.parent);
        Assert.False(first.go.activeSelf);
        // With max 2, both copies are handed out, so a third Retain gets null.
        Assert.Null(recycle.Retain());

        first.go.SetActiveRecursively(true);
        first.Release();

        Assert.False(first.go.activeSelf);
        // Release deactivates the copy and frees it, and the next Retain hands back that same item
        // instead of creating another.
        Assert.Same(first, recycle.Retain());
        Assert.Null(recycle.Retain());
        Assert.Equal(2, recycle.recycleItems.Count);
    }
}
