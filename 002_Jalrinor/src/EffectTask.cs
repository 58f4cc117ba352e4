/*
 * A task that, when processed, has the EffectsManager instance play one effect of the stored type
 * at the stored position for the stored time; all three are fixed at construction.
 */
using UnityEngine;
using Jalrinor.Tasks;
using Jalrinor.Cs;

public class EffectTask : AbsNormalTask
{
    private EffectsManager.EffectType effectType;
    private Vector3 position;
    private float time;

    public EffectTask(EffectsManager.EffectType effectType, Vector3 position, float time)
    {
        this.effectType = effectType;
        this.position = position;
        this.time = time;
    }

    public override void OnProccess()
    {
        SingletonScript<EffectsManager>.Instance.Effect(position, effectType, time);
    }
}
