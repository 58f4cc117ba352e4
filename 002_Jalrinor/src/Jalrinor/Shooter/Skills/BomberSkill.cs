using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;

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
			Vector3 position = dstPosition;
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_bomber", false);
			Singleton<TaskManager>.Instance.Proccess(new MovingTask(srcPosition, position, bomber, BOMBER_VELOCITY, true), task => {
				GameObject.Destroy(bomber);
				Explode(position);
			});
		}
	}
}
