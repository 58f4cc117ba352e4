/// <summary>
/// An empty command; Execute runs only the base class's no-op hooks.
/// </summary>
public class Shoot : AbsCommando {

}
