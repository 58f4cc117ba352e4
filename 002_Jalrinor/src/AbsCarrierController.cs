/*
 * Gives carrier-type combatants default versions of the combatant coroutines and cover callbacks.
 * Each coroutine waits one frame and each callback does nothing, so subclasses override only what
 * they use. Its message handler adds a metal-impact effect for hits before passing every message
 * to the base handler.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Shooter.Skills;
using Jalrinor.Shooter.Messages;

public abstract class AbsCarrierController : AbsCombatantController
{
    protected AbsCarrierController()
        : base()
    {
    }
	
	public override void Start()
	{
        base.Start();
	}

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // On a Hitted message, it shows a 0.3-second metal impact effect at the hit point, using
        // the rotation of the hit object. It then falls through to the base handler.
        switchMessage.Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item, hit) =>
        {
            SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.gameObject.transform.rotation, EffectsManager.EffectType.WFXM_BImpactMetalHoleLit, .3f);
        });
        base.Handle<T>(source, switchMessage, messages);
    }

    /// <summary>
    /// Stance, reload and cover coroutines all finish after a single frame, which gives callers
    /// that step them an immediate end.
    /// </summary>
    public override IEnumerator IdleC()
    {
        yield return null;
    }
    
    public override IEnumerator StandC() { yield return null; }
    
    public override IEnumerator CrouchC() { yield return null; }

    public override IEnumerator ChangeC() { yield return null; }

    public override IEnumerator ReloadC(IWeapon weapon) { yield return null; }
    
    public override IEnumerator ShowC(IBlindage blindage) { yield return null; }
    
    public override IEnumerator HideC(IBlindage blindage) { yield return null; }

    public override void OnLeave(IBlindage blindage)
    {
    }

    public override void OnGoto(IBlindage blindage)
    {
    }

    public override IEnumerator OnPreArrive(IBlindage blindage)
    {
        yield return null;
    }

    public override void OnArrive(IBlindage blindage)
    {
    }

    public override IEnumerator AttackC() { yield return null; }

    public override IEnumerator AimC() { yield return null; }

    public override IEnumerator UseSkillC(AbsSkill skill) { yield return null; }
}
