/// <summary>
/// The player's carrier puts up its shield (the Space key), as the shield button does.
/// </summary>
public class PlayerShield : PlayerShieldTask
{
}
