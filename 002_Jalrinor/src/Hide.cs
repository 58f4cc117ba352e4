/// <summary>
/// Declares no members; Execute calls only the empty inherited hooks.
/// </summary>
public class Hide : AbsCommando {
	
}
