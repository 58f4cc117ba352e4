using Jalrinor.UI;

/// <summary>
/// The game's state without transitions over frames: going back to it (Suppress) is going to it (Usurp).
/// </summary>
public abstract class AbsShooterNormalUIState : AbsNormalUIState
{
    public override void Suppress(AbsUIState state, params object[] messages)
    {
        this.Usurp(state, messages);
    }

    public override void Suppressed(AbsUIState state, params object[] messages)
    {
        this.Usurped(state, messages);
    }
}
