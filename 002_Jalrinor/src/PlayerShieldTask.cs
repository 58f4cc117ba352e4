using Jalrinor.Cs;

/// <summary>
/// The shield button: the player's carrier puts up its shield.
/// </summary>
public class PlayerShieldTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        ((InputCarrierController)SingletonScript<GameManager>.Instance.inputController).Shield();
    }
}
