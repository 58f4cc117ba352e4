using Jalrinor.Cs;

/// <summary>
/// The player reloads the weapon in hand.
/// </summary>
public class PlayerReloadTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        AbsCombatantController controller = (AbsCombatantController)SingletonScript<GameManager>.Instance.inputController;
        controller.Reload(controller.CurrentWeapon());
    }
}
