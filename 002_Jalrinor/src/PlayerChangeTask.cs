using Jalrinor.Cs;

/// <summary>
/// The player changes to the other weapon.
/// </summary>
public class PlayerChangeTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        controller.ChangeState(CombatantStateType.Change);
    }
}
