/*
 * Stops the given skill when run, and does nothing when the skill is null.
 */
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;

public class StopSkillTask : AbsNormalTask
{
    private AbsSkill skill;

    public StopSkillTask(AbsSkill skill)
    {
        this.skill = skill;
    }

    public override void OnProccess()
    {
        if (skill != null)
        {
            skill.Stop();
        }
    }
}
