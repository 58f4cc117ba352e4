using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Tasks;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A rocket: the missile (an RpgItem) flies from the fire position to the target and blows up there, through GameManager.RpgExplode,
	/// then goes back to its place.
	/// </summary>
	public class RpgSkill : AbsExplosiveSkill {
		public const float MISSILE_VELOCITY = 30;

		public Vector3 target;
		public Transform firePosition;
		public GameObject missile;

		public RpgSkill() : base(4, "Prefabs/GrenadeProjector") {
		}

		public override void Start() {
			Transform missileTransform = missile.transform;
			Vector3 localPosition = missileTransform.localPosition;
			Quaternion localRotation = missileTransform.localRotation;
			RpgItem rpg = SkillItem<RpgItem>(missile);
			Vector3 position = target;
			Singleton<TaskManager>.Instance.Proccess(new MovingTask(firePosition.position, position, missile, MISSILE_VELOCITY, true), task => {
				// a rocket still in flight when its mission is left went with the scene
				if (missile == null) return;
				missileTransform.position = position;
				SingletonScript<GameManager>.Instance.RpgExplode(rpg);
				Damage(rpg);
				missileTransform.localPosition = localPosition;
				missileTransform.localRotation = localRotation;
			});
		}
	}
}
