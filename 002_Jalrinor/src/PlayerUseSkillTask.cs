using Jalrinor.Cs;

/// <summary>
/// One of the three skill buttons: the player uses the skill of that slot when it is ready and there is one to use.
/// </summary>
public class PlayerUseSkillTask : AbsShooterNormalTask
{
    private int index;

    public PlayerUseSkillTask(int index)
    {
        this.index = index;
    }

    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        if (controller.IsSkillAvailable(index))
        {
            controller.ChangeState(CombatantStateType.UseSkill, controller.GetSkill(index));
        }
    }
}
