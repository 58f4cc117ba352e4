/*
 * Destructible piece of cover that shows hit effects and breaks after three damage messages.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;
public	class	BaseBlindagePart:
AbsItem{
	public	AbsBlindage	blindage;
	/// <summary>
	/// Hits left before breaking; each Damaged message takes one.
	/// </summary>
	int	currentHp=3;

	EffectsManager.EffectType hitEffectType=EffectsManager.EffectType.WFXM_BImpactSoftBodyHole;
	EffectsManager.EffectType explodeEffectType=EffectsManager.EffectType.Wall_ExplosionSmall;
	public	override	void	Handle<T>(IMessageHandler source,SwitchMessage<MessageType,T> switchMessage,params object[] messages){
		// On other system levels there are no effects and no damage counting, but the message
		// still reaches base.Handle.
		if(SysInfoManager.IsSysLevelHigh){
			switchMessage.Case<AbsItem,AbsShooterHit>(MessageType.Hitted,(item,hit)=>{
				SingletonScript<EffectsManager>.Instance.Effect(hit.point,hit.normal,gameObject.transform,hitEffectType,5f);
			}).Case<AbsItem,AbsShooterHit>(MessageType.Damaged,(item,hit)=>{
				currentHp--;
				if(currentHp<=0){
					Explode(hit);
				}
			});
		}
		base.Handle(source,switchMessage,messages);
	}

	void	Explode(AbsShooterHit hit){
		SingletonScript<EffectsManager>.Instance.Effect(hit.point,gameObject.transform.rotation,explodeEffectType,2f);
		// Deactivates the piece and all its children after the explosion effect is started.
		gameObject.SetActiveRecursively(false);
	} 
}
