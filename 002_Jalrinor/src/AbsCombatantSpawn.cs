using UnityEngine;
using Jalrinor.Res;

/// <summary>
/// A place that spawns combatants: the subclass chooses which prefab comes next, the spawn puts it at its own place.
/// </summary>
public abstract class AbsCombatantSpawn : MonoBehaviour, ICombatantSpwan {

    /// <summary>
    /// The name CombatantSpawnManager finds this spawn by.
    /// </summary>
    public string spawnName;

    public abstract void ResetSpawn();

    public abstract bool IsSpawnDone();

    public abstract GameObject Spawn();

    /// <summary>
    /// Instantiates the prefab at path at this spawn's position and rotation.
    /// </summary>
    public virtual GameObject Spawn(string path) {
        GameObject go = ResManager.Instantiate<GameObject>(path);
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        return go;
    }
}
