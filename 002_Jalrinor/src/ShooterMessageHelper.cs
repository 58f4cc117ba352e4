/*
 * Provides short factory calls for the SwitchMessage and SwitchType helpers over MessageType. The
 * int variants fix the type argument, and the C variants build the non-generic SwitchMessageC or
 * SwitchTypeC. Only the first OnMessage is an extension method, so only it can be called as
 * messageType.OnMessage<T>(...).
 */
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;

public static class ShooterMessageHelper
{
    public static SwitchMessage<MessageType, T> OnMessage<T>(this MessageType messageType, params object[] messages)
    {
        return new SwitchMessage<MessageType, T>(messageType, messages);
    }

    public static SwitchMessage<MessageType, int> OnMessage(MessageType messageType, params object[] messages)
    {
        return new SwitchMessage<MessageType, int>(messageType, messages);
    }

    public static SwitchMessageC<MessageType> OnMessageC(MessageType messageType, params object[] messages)
    {
        return new SwitchMessageC<MessageType>(messageType, messages);
    }

    public static SwitchType<T> OnType<T>(params object[] messages)
    {
        return SwitchType<T>.On<T>(messages);
    }

    public static SwitchType<int> OnType(params object[] messages)
    {
        return SwitchType<int>.On<int>(messages);
    }

    public static SwitchTypeC OnTypeC(params object[] messages)
    {
        return SwitchTypeC.On(messages);
    }
}
