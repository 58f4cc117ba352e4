/// <summary>
/// Adds nothing, so Execute runs only AbsCommando's three empty hooks.
/// </summary>
public class FindBlindage : AbsCommando {
	
}
