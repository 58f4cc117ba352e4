/*
 * Skill container: add or remove skills and query them by index.
 */
namespace Jalrinor.Shooter.Skills {
	public interface ISkillUser {
		bool IsSkillAvailable(int skillIndex);
		AbsSkill GetSkill(int skillIndex);
		void AddSkill(AbsSkill skill);
		void RemoveSkill(AbsSkill skill);
	}
}
