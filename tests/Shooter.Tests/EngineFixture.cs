using System;
using System.IO;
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
        Engine.Reset();
        Engine.Placeholders = true;
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
