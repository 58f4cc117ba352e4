using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine stand-in afresh, with its own data folder and no placeholders unless it asks.</summary>
public abstract class EngineFixture : IDisposable
{
    /// <summary>
    /// A new folder name per test instance, so no test reads data another test saved; Dispose
    /// deletes it.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "shooter-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineFixture()
    {
        Engine.Reset();
        Engine.Scenes.Clear();
        // Placeholders stay off for the test unless it turns them on; Dispose turns them back on.
        Engine.Placeholders = false;
        // what the game keeps in statics for the whole process starts as in a fresh player
        ((System.Collections.IDictionary)Field(typeof(Jalrinor.Events.EventManager), "listeners").GetValue(Jalrinor.Events.EventManager.Instance)).Clear();
        // Reference fields become null and value fields their default (false for sInited), so a
        // tier set by HighTier in one test does not carry into the next.
        foreach (FieldInfo f in new[] { Field(typeof(Jalrinor.Scenes.SceneManager), "sSceneManager"), Field(typeof(ShooterDailyBonus), "sInstance"),
            Field(typeof(Jalrinor.Cs.Singleton<DailyChallengeManager>), "sInstance"), Field(typeof(ShooterClientPool), "instance"),
            Field(typeof(UIStartMission), "lastTime"), Field(typeof(InputSoldierController), "sLastHitTime"), Field(typeof(InputSoldierController), "aimCamera"),
            Field(typeof(SysInfoManager), "sInited") })
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Application.persistentDataPath = dataPath;
    }

    /// <summary>Typed lines to the player, one after the other.</summary>
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Player.Run(line);
    }

    /// <summary>The drag that turns the player's aim (the camera action's yaw from its reference) onto the point, as a player who sees it drags, then a second for the camera to follow.</summary>
    protected static void AimAt(Vector3 point)
    {
        AbsCameraAction action = CameraAction.Instance.currentAction;
        Vector3 to = point - ((Component)GameManager.Instance.inputController).transform.position;
        // Atan2(x, z) gives the heading from +z toward +x. A point along +x is at 90°, and with
        // the action's yaw at 30° the turn is 60°. Any action other than StrafeAction or
        // IdleAction throws InvalidCastException at the cast.
        float yaw = (float)Math.Atan2(to.x, to.z) * Mathf.Rad2Deg - (action is StrafeAction ? ((StrafeAction)action).euler.y : ((IdleAction)action).euler.y);
        // With yaw 60, dpi 160 and rotateScale * rotateT of 2, the drag is 60 * 160 * 1.5 / 2 =
        // 7200. The invariant culture keeps '.' as the decimal point on any machine.
        Run("drag player_drag " + (yaw * Screen.dpi * 1.5f / (action.rotateScale * action.rotateT)).ToString(CultureInfo.InvariantCulture) + " 0", "wait 1");
    }

    /// <summary>A burst of fire at the first enemy still standing (aimed at, else straight ahead), then down in cover again to turn the aim.</summary>
    protected static void BurstAtAnEnemy()
    {
        // If there are no enemies or every one is dead, the burst goes where the player already
        // looks.
        AbsCombatantController enemy = GameCommander.Instance.Enemies(ShooterCamp.SELF).FirstOrDefault(e => e.CurrentEnum != CombatantStateType.Die);
        if (enemy != null) AimAt(enemy.transform.position);
        Run("press war_01_fire_01", "frames 5", "press war_01_fire_01", "frames 60", "release war_01_fire_01", "frames 30", "press war_01_crouch_01", "frames 30");
    }

    /// <summary>This test's device is of the high tier (SysInfoManager's cached level): its enemies use skills, its missions hold the oil drums.</summary>
    protected static void HighTier()
    {
        // The level is written before sInited is set, and the next test's constructor clears
        // sInited again.
        Field(typeof(SysInfoManager), "sSysLevel").SetValue(null, SysInfoManager.SysLevel.High);
        Field(typeof(SysInfoManager), "sInited").SetValue(null, true);
    }

    /// <summary>
    /// Finds both static and instance non-public fields. A misspelt name gives null, and the
    /// GetValue or SetValue on it then throws.
    /// </summary>
    static FieldInfo Field(Type type, string name) { return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static); }

    public void Dispose()
    {
        // the next test starts with a fresh player: no game data left open, no GameContext with this test's listeners
        ShooterData data = (ShooterData)typeof(ShooterData).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Closed before the data folder is deleted below.
        if (data != null) data.CloseConnection();
        ShooterData.sPrepared = false;
        typeof(Jalrinor.Cs.Singleton<GameContext>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Engine.Reset();
        Engine.Placeholders = true;
        // DirectoryNotFoundException is an IOException, so a folder the test never created is no
        // error either.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
