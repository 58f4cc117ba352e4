/*
 * Keeps a registry of spawn points, filled by spawns that call Register in their Awake, and
 * chooses among them at random or by name, or acts on all of them for reset and completion checks.
 * The generic Spawn calls go through FindOne, so they need at least one registered spawn.
 */
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

public class CombatantSpawnManager : SingletonScript<CombatantSpawnManager>, ICombatantSpwan {

    public List<AbsCombatantSpawn> spawns = new List<AbsCombatantSpawn> ();

    /// <summary>
    /// register a spawn, so that it will reset after each mission, prepare for spawn...
    /// </summary>
    /// <param name='spawn'>
    /// Spawn.
    /// </param>
    public void Register(AbsCombatantSpawn spawn) {
        // Duplicates are ignored, so a spawn that registers twice is still reset and checked once.
        if (!spawns.Contains(spawn)) {
            spawns.Add(spawn);
        }
    }

    public void Unregister(AbsCombatantSpawn spawn) {
        if (spawns.Contains(spawn)) {
            spawns.Remove(spawn);
        }
    }

    public AbsCombatantSpawn FindOne() {
        // Unity's float Random.Range includes its max, so Count - 0.01 keeps the cast below Count:
        // with 3 spawns the value lies in [0, 2.99] and truncates to 0, 1 or 2.
        return spawns[(int)Random.Range(0, spawns.Count - 0.01f)];
    }

    public AbsCombatantSpawn Find(string spawnName) {
        for (int i = 0; i < spawns.Count; i++) {
            if (spawns[i].spawnName.Equals(spawnName)) {
                return spawns[i];
            }
        }
        // The first match wins; an unknown name gives null.
        return null;
    }

    public virtual void ResetSpawn() {
        for (int i = 0; i < spawns.Count; i++) {
            spawns[i].ResetSpawn();
        }
    }

    /// <summary>
    /// when all of spawns are done, return true
    /// </summary>
    public virtual bool IsSpawnDone() {
        // Starts true, so an empty registry counts as done.
        bool result = true;
        for (int i = 0; i < spawns.Count; i++) {
            result &= spawns[i].IsSpawnDone();
        }
        return result;
    }

    public virtual GameObject Spawn() {
        return FindOne().Spawn();
    }

    public virtual GameObject Spawn(string path) {
        return FindOne().Spawn(path);
    }

    public GameObject Spawn(string spawnName, string path) {
        AbsCombatantSpawn spawn = Find(spawnName);
        // An unknown spawn name returns null instead of spawning.
        if (spawn != null) {
            return spawn.Spawn(path);
        }
        return null;
    }
}
