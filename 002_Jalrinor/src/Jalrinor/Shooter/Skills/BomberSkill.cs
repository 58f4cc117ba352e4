using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;
using Jalrinor.Shooter.Messages;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// An air strike: the bomber's shadow runs from srcPosition to dstPosition, where the bombs blow up.
	/// </summary>
	public class BomberSkill : AbsExplosiveSkill {
		public const float BOMBER_VELOCITY = 40;

		public Vector3 srcPosition;
		public Vector3 dstPosition;

		public BomberSkill() : base(10, "Prefabs/BomberProjector") {
		}

		public override void Start() {
			GameObject bomber = ResManager.Instantiate<GameObject>("Prefabs/BomberMoveProjector");
			// Copied at start, so the blast lands where the strike was aimed even if dstPosition
			// changes during the flight.
			Vector3 position = dstPosition;
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_bomber", false);
			Singleton<TaskManager>.Instance.Proccess(new MovingTask(srcPosition, position, bomber, BOMBER_VELOCITY, true), task => {
				// A shadow destroyed before it arrives means no blast.
				if (bomber == null) return;
				GameObject.Destroy(bomber);
				Explode(position);
			});
		}

		// The bombs' blast: each item of another camp within the radius loses the skill's num of HP (the skill as the operator's message).
		private void Explode(Vector3 position) {
			SingletonScript<EffectsManager>.Instance.Effect(position, Quaternion.identity, EffectsManager.EffectType.FX_Explosion_01, 4);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_explode2", position);
			// Throws InvalidCastException if the user is not an AbsItem.
			AbsItem source = (AbsItem)user;
			Singleton<TaskManager>.Instance.Submit(new HitsInSphereTask(position, radius, false, null),
				new ValueOperatorTask(new IntOperator(ValueDict.CURRENT_HP, -(int)skillInfo.num, ValueType.Value, new object[] { this }),
				ValueOperatorTask.SourceType.OtherCamp, source));
			SingletonScript<GameManager>.Instance.inputController.Handle(source, MessageType.Explode, position);
		}
	}
}
