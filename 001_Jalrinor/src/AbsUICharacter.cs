/// <summary>
/// Base for named characters; the constructor sets Name from the subclass's KeyName().
/// </summary>
public abstract class AbsUICharacter
{
    public virtual string Name { get; set; }

    public AbsUICharacter()
    {
        this.Name = this.KeyName();
    }

    public abstract string KeyName();
}
