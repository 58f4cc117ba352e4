using Jalrinor.Cs;

/// <summary>
/// The player's carrier puts up its shield (the Space key).
/// </summary>
public class PlayerShield : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        ((InputCarrierController)SingletonScript<GameManager>.Instance.inputController).Shield();
    }
}
