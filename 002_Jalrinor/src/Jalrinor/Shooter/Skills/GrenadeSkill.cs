using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A grenade (a GrenadeItem) thrown from srcPosition that blows up where it lands, at dstPosition, through GameManager.GrenadeExplode.
	/// </summary>
	public class GrenadeSkill : AbsExplosiveSkill {
		public const string GRENADE_PATH = "Prefabs/Skill/WP_handgrenade_01";

		public Vector3 srcPosition;
		public Vector3 dstPosition;

		// The grenade in the user's hand while it aims.
		private GameObject grenade;

		public GrenadeSkill() : base(6, "Prefabs/GrenadeProjector") {
		}

		public void EnableGrenade(Transform hand, bool enable) {
			if (grenade == null) {
				grenade = ResManager.Instantiate<GameObject>(GRENADE_PATH);
			}
			grenade.transform.parent = hand;
			grenade.transform.localPosition = Vector3.zero;
			grenade.SetActive(enable);
		}

		public override void Start() {
			GameObject thrown = ResManager.Instantiate<GameObject>(GRENADE_PATH);
			GrenadeItem grenade = SkillItem<GrenadeItem>(thrown);
			Vector3 position = dstPosition;
			Singleton<TaskManager>.Instance.Proccess(new ParabolaTask(srcPosition, position, thrown), task => {
				// a grenade still in the air when its mission is left went with the scene: nothing blows up in the next one
				if (thrown == null) return;
				thrown.transform.position = position;
				SingletonScript<GameManager>.Instance.GrenadeExplode(grenade);
				Damage(grenade);
				GameObject.Destroy(thrown);
			});
		}

		public override void Stop() {
			base.Stop();
			if (grenade != null) {
				grenade.SetActive(false);
			}
		}

		public override void OnDestroy() {
			base.OnDestroy();
			if (grenade != null) {
				GameObject.Destroy(grenade);
			}
		}
	}
}
