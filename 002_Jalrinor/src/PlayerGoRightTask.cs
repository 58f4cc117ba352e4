using Jalrinor.Cs;

/// <summary>
/// The player runs to the cover on the right of the current one.
/// </summary>
public class PlayerGoRightTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        controller.ChangeState(CombatantStateType.Goto, controller.blindage.NextBlindage);
    }
}
