using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Res;
using Jalrinor.Tasks;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A skill that blows up at a point, within its radius.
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

		/// <summary>
		/// What the skill throws or fires (a grenade, a rocket), as the item it carries: of the user's camp, with the skill's radius.
		/// </summary>
		protected T SkillItem<T>(GameObject go) where T : AbsSkillItem {
			T item = go.GetComponent<T>();
			item.camp = ((AbsItem)user).camp;
			item.radius = radius;
			return item;
		}

		/// <summary>
		/// The damage of the item's blast: each item of another camp within its radius (each once, the head and neck left out,
		/// as the oil drum's blast finds them) loses the user's power; the skill is the operator's message, as the kill tally reads it.
		/// </summary>
		protected void Damage(AbsSkillItem item) {
			Singleton<TaskManager>.Instance.Submit(new HitsInSphereTask(item.transform.position, item.radius, false, "Bip001 HeadBip001 Neck"),
				new ValueOperatorTask(new IntRefOperator(ValueDict.CURRENT_HP, ValueDict.TARGET_POWER, -100, ValueType.Percent, new object[] { this }),
				ValueOperatorTask.SourceType.OtherCamp, (AbsItem)user));
		}
	}
}
