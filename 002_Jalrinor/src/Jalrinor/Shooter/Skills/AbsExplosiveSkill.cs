using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;
using Jalrinor.Shooter.Messages;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A skill that blows up at a point: each item of another camp within the radius loses the skill's num of HP.
	/// Its projector (a prefab) marks the point while the user aims.
	/// </summary>
	public abstract class AbsExplosiveSkill : AbsSkill {
		public float radius;

		protected string projectorPath;
		protected GameObject projector;

		protected AbsExplosiveSkill(float radius, string projectorPath) {
			this.radius = radius;
			this.projectorPath = projectorPath;
		}

		public void EnableProjector(bool enable) {
			Projector().SetActive(enable);
		}

		public void InitProjector(Vector3 position) {
			UpdateProjector(position);
		}

		public void UpdateProjector(Vector3 position) {
			Projector().transform.position = position;
		}

		protected GameObject Projector() {
			if (projector == null) {
				projector = ResManager.Instantiate<GameObject>(projectorPath);
			}
			return projector;
		}

		public override void Stop() {
			if (projector != null) {
				projector.SetActive(false);
			}
		}

		public override void OnDestroy() {
			if (projector != null) {
				GameObject.Destroy(projector);
			}
		}

		protected void Explode(Vector3 position) {
			SingletonScript<EffectsManager>.Instance.Effect(position, Quaternion.identity, EffectsManager.EffectType.FX_Explosion_01, 4);
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_explode2", position);
			AbsItem source = (AbsItem)user;
			Singleton<TaskManager>.Instance.Submit(new HitsInSphereTask(position, radius, false, null),
				new ValueOperatorTask(new IntOperator(ValueDict.CURRENT_HP, -(int)skillInfo.num, ValueType.Value, new object[] { this }),
				ValueOperatorTask.SourceType.OtherCamp, source));
			SingletonScript<GameManager>.Instance.inputController.Handle(source, MessageType.Explode, position);
		}
	}
}
