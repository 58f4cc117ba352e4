/*
 * Plays a copy of a pooled particle object at a UI anchor's spot for a set time, only when
 * SysInfoManager reports a high system level. The copy takes the template's parent, position and
 * rotation, and the source anchor's container, offset and side. It is destroyed once the time runs
 * out.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class UIParticleTask : AbsCoroutineTask {
    private UIAnchor sourceAnchor;
    private string sourceName;
    private string particleName;
    private float time;

    public UIParticleTask(UIAnchor sourceAnchor, string particleName, float time) {
        this.sourceAnchor = sourceAnchor;
        this.particleName = particleName;
        this.time = time;
    }

    public UIParticleTask(string sourceName, string particleName, float time) {
        this.sourceName = sourceName;
        this.particleName = particleName;
        this.time = time;
        // This constructor resolves the anchor by name once, when the task is built.
        sourceAnchor = GameObjectPool.Instance.FindComponent<UIAnchor>(sourceName);
    }

    public override IEnumerator OnProccess() {
        if (SysInfoManager.IsSysLevelHigh) {
            GameObject go = GameObjectPool.Instance.Find(particleName);
            GameObject g = UnityEngine.Object.Instantiate(go) as GameObject;
            g.transform.parent = go.transform.parent;
            g.transform.position = go.transform.position;
            g.transform.rotation = go.transform.rotation;
            UIAnchor anchor = g.GetComponent<UIAnchor>();
            anchor.container = sourceAnchor.container;
            anchor.relativeOffset = sourceAnchor.relativeOffset;
            anchor.side = sourceAnchor.side;
            // The loader's instance is activated one frame after the copy is made and placed.
            yield return null;
            g.GetComponent<GameObjectLoader>().instance.SetActiveRecursively(true);
            yield return new WaitForSeconds(time);
            // Destroys the copy only; the pooled template stays in place for later runs.
            UnityEngine.Object.Destroy(g);
        }
    }
}
