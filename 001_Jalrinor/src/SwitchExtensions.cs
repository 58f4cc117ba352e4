using Jalrinor.Cs;

public static class SwitchExtensions
{
    /// <summary> A switch on the types of these messages: messages.OnType().Case&lt;T&gt;(...).Default(...). </summary>
    public static SwitchType<int> OnType(this object[] messages)
    {
        return SwitchType<int>.On(messages);
    }
}
