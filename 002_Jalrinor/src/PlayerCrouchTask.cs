using Jalrinor.Cs;

/// <summary>
/// The player standing to aim or fire hides behind the cover again. Crouching ranks below aiming,
/// so it ends the running state rather than waiting for it.
/// </summary>
public class PlayerCrouchTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        if (controller.CurrentEnum == CombatantStateType.Aim || controller.CurrentEnum == CombatantStateType.Attack)
        {
            controller.RestartWithState(CombatantStateType.Crouch);
        }
    }
}
