using System.Runtime.Remoting.Messaging;

namespace Jalrinor.Aop
{
    /// <summary>
    /// Sees each call message of an [AopClass] object, before and after the call.
    /// </summary>
    public interface IMessageHandler
    {
        void SyncPreprocess(IMessage message);

        void SyncPostprocess(IMessage message, ref IMessage returnMessage);

        void AyncPreprocess(IMessage message);

        void AyncPostprocess(IMessage message, ref IMessageCtrl messageCtrl);
    }
}
