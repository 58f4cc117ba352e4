using Jalrinor.Cs;

/// <summary>
/// The fire button pressed or let go. Pressed, the player stands up to aim first and fires once aiming
/// (an assault rifle held down goes on to fire by itself); the carrier's gatling fires at once. Let go, the firing stops.
/// </summary>
public class PlayerAttackTask : AbsShooterNormalTask
{
    private bool pressed;

    public PlayerAttackTask(bool pressed)
    {
        this.pressed = pressed;
    }

    public override void OnProccess()
    {
        IInputController inputController = SingletonScript<GameManager>.Instance.inputController;
        inputController.Attacking = pressed;
        if (pressed)
        {
            AbsCombatantController controller = (AbsCombatantController)inputController;
            if (controller is InputCarrierController || controller.CurrentEnum == CombatantStateType.Aim)
            {
                controller.ChangeState(CombatantStateType.Attack);
            }
            else
            {
                controller.ChangeState(CombatantStateType.Aim);
            }
        }
    }
}
