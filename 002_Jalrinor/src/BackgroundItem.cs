/*
 * Reacts to a Hitted message by spawning the configured impact effect at the hit point, oriented
 * along the hit normal, and playing the configured sound at that point. It then passes every
 * message on to the base item handler.
 */
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using UnityEngine;

public class BackgroundItem : AbsItem
{
    public EffectsManager.EffectType effectType = EffectsManager.EffectType.WFXM_BImpactSoftBodyHole;
    public string soundName = "fx_hit1";
    public override void Handle<T>(Jalrinor.Shooter.Messages.IMessageHandler source, Jalrinor.Cs.SwitchMessage<Jalrinor.Shooter.Messages.MessageType, T> switchMessage, params object[] messages)
    {
        switchMessage.Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item, hit) =>
           {
               SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.normal, effectType, 5f);
               SingletonScript<ShooterSoundManager>.Instance.PlayEffect(soundName, hit.point);
           });
        base.Handle(source, switchMessage, messages);
    }
}
