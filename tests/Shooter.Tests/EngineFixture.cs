using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine stand-in afresh, with its own data folder and no placeholders unless it asks.</summary>
public abstract class EngineFixture : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "shooter-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineFixture()
    {
        Engine.Reset();
        Engine.Scenes.Clear();
        Engine.Placeholders = false;
        Application.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        // the next test starts with a fresh player: no game data left open, no GameContext with this test's listeners
        ShooterData data = (ShooterData)typeof(ShooterData).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        if (data != null) data.CloseConnection();
        ShooterData.sPrepared = false;
        typeof(Jalrinor.Cs.Singleton<GameContext>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Engine.Reset();
        Engine.Placeholders = true;
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
