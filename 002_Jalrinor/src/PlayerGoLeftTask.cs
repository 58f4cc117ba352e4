using Jalrinor.Cs;

/// <summary>
/// The player runs to the cover on the left of the current one.
/// </summary>
public class PlayerGoLeftTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        controller.ChangeState(CombatantStateType.Goto, controller.blindage.LastBlindage);
    }
}
