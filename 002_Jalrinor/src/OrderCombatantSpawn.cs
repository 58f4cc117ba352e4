/*
 * Spawns a fixed list of prefab paths in list order, one per Spawn call, and registers itself with
 * CombatantSpawnManager on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;

public class OrderCombatantSpawn : AbsCombatantSpawn {

    public int currentIndex = 0;

    public List<string> prefabPaths = new List<string>();

    public virtual void Awake() {
        SingletonScript<CombatantSpawnManager>.Instance.Register(this);
        ResetSpawn();
    }

    public override void ResetSpawn() {
        currentIndex = 0;
    }

    public override bool IsSpawnDone() {
        return prefabPaths.Count <= currentIndex;
    }

    public override GameObject Spawn() {
        if (!IsSpawnDone()) {
            // The post-increment uses the current path and then advances: with 3 paths, calls one
            // to three spawn them and the fourth returns null until ResetSpawn.
            return Spawn(prefabPaths[currentIndex++]);
        }
        return null;
    }
}
