/// <summary>
/// The camps of the shooter: the player's own is SELF.
/// </summary>
public static class ShooterCamp
{
    public const Camp SELF = Camp.Camp0;
}
