/// <summary>
/// Declares nothing itself, so its Execute calls three empty base hooks.
/// </summary>
public class Show : AbsCommando {
	
}
