/*
 * Destructible barrel that reacts to hit and damage messages. Each Hitted message plays an impact
 * effect at the hit point. Each Damaged message removes one of its three hit points, whatever the
 * hit carries, and it explodes at zero. Exploding changes its camp and submits effect, sound,
 * area-hit, explosion and value tasks centred on its position. It then notifies the input
 * controller and releases itself to its recycler.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Cs;
using System;
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;

public class OilDrumController : AbsItem {

	public Jalrinor.Excel.CharacterInfo characterInfo;
	public GameObjectRecycle.GoRecycleItem recycleItem;
	public AbsBlindage blindage;

	// Current HP of the target
	private int currentHp = 3;

	// Particle effect type of being hit
	public EffectsManager.EffectType hitEffectType = EffectsManager.EffectType.WFXM_BImpactSoftBodyHole; 
	
	// Particle effect type of being destroyed
	public EffectsManager.EffectType explodeEffectType = EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall;

	private void Start() {
		// POWER is read live from characterInfo through a registered getter rather than stored in
		// the dictionary.
		valueDict.Register("POWER", () => {return characterInfo.power;});
	}

	public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages) {
		switchMessage.Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item, hit) => {
			SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.normal, gameObject.transform, hitEffectType, 5.0f);
		}).Case<AbsItem, AbsShooterHit>(MessageType.Damaged, (item, hit) => {
			this.currentHp--;
			if (this.currentHp <= 0) {
				Explode(hit);
			}
		});
		base.Handle<T>(source, switchMessage, messages);
	}

	private void Explode(AbsShooterHit hit) {
		camp = Camp.Camp0;
		
		Vector3 pos = transform.position;
		// The value task's operator subtracts 100 percent of TARGET_POWER from CURRENT_HP on each
		// item it is applied to: with TARGET_POWER 20, CURRENT_HP drops by 20.
		Singleton<TaskManager>.Instance.Submit(new EffectTask (EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, pos, 4.0f),
		                                       new SoundEffectTask ("fx_explode2", pos),
		                                       new HitsInSphereTask (pos, 8.0f, false, "Bip001 HeadBip001 Neck"),
		                                       new ExplodeTask (this, pos, 8.0f),
		                                       new ValueOperatorTask (new IntRefOperator (ValueDict.CURRENT_HP, ValueDict.TARGET_POWER, -100, ValueType.Percent, new object[] { this }), ValueOperatorTask.SourceType.OtherCamp, this)
		                                       );
		
		SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);
		recycleItem.Release ();
	}
}
