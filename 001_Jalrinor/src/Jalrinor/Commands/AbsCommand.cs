namespace Jalrinor.Commands
{
    /// <summary>
    /// A command, made by its type name from a "Command/TypeName?field=value" uri (ShooterUnityManager.Get),
    /// which sets its public fields from the query.
    /// </summary>
    public abstract class AbsCommand
    {
    }
}
