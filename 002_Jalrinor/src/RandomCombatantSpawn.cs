/*
 * Spawns targetCount prefabs, each picked at random from prefabPaths, then returns null until
 * ResetSpawn zeroes the count; it registers itself with CombatantSpawnManager on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class RandomCombatantSpawn : AbsCombatantSpawn {

    public int currentCount = 0;
    public int targetCount = 5;

    public List<string> prefabPaths = new List<string>();

    public virtual void Awake() {
        SingletonScript<CombatantSpawnManager>.Instance.Register(this);
        ResetSpawn();
    }

    public override void ResetSpawn() {
        currentCount = 0;
    }

    public override bool IsSpawnDone() {
        return targetCount <= currentCount;
    }

    public override GameObject Spawn() {
        if (!IsSpawnDone()) {
            currentCount++;
            // Uses the same range rule as the manager: Count - 0.01 keeps the truncated index
            // below Count, and paths may repeat.
            return Spawn(prefabPaths[(int)Random.Range(0, prefabPaths.Count - 0.01f)]);
        }
        return null;
    }
}
