using System;
using Jalrinor.Excel;

namespace Jalrinor.Shooter.Skills {
	/// <summary>
	/// A skill of a combatant. The tag of its SkillInfo names its class in this namespace
	/// (the names that AIInfo's actions use: "GrenadeSkill", "HealSkill", "RpgSkill"...).
	/// </summary>
	public abstract class AbsSkill {
		public SkillInfo skillInfo;
		public ISkillUser user;

		/// <summary>
		/// The skill of the info's tag; null when no skill class has that name.
		/// </summary>
		public static AbsSkill CreateSkill(SkillInfo skillInfo) {
			Type type = Type.GetType(typeof(AbsSkill).Namespace + "." + skillInfo.tag);
			if (type == null) {
				return null;
			}
			AbsSkill skill = (AbsSkill)Activator.CreateInstance(type);
			skill.skillInfo = skillInfo;
			return skill;
		}

		public static AbsSkill CreateSkill(string skillId) {
			return CreateSkill(ShooterData.Instance.GetSkillInfo(skillId));
		}

		/// <summary>
		/// Shows the skill's icon ("atlas.sprite") on the sprite of that name.
		/// </summary>
		public static void SetSkillIcon(SkillInfo skillInfo, string iconName) {
			NGUIRes.SetIcon(iconName, skillInfo.icon);
		}

		public abstract void Start();

		public virtual void Stop() {
		}

		public virtual void OnDestroy() {
		}
	}
}
