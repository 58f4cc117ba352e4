/*
 * Intercepts calls on a ContextBoundObject class marked with this attribute. As a ContextAttribute
 * it gives each new object a context, and as an IContributeObjectSink it puts an AopSink in front
 * of the object's sink chain. The sink makes one instance of each type in MessageHandlerTypes. It
 * runs their preprocess hooks, passes the message on, then runs their postprocess hooks in the
 * same order, and these may replace the reply.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

namespace Jalrinor.Aop
{
    /// <summary>
    /// Puts each new ContextBoundObject of the class in its own context, whose sink hands every call message
    /// to a new instance of each of MessageHandlerTypes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AopClassAttribute : ContextAttribute, IContributeObjectSink
    {
        public Type[] MessageHandlerTypes { get; set; }

        public AopClassAttribute() : base("AopClass")
        {
        }

        /// <summary>
        /// Runs when an object's sink chain is built, so each object gets its own set of handler
        /// instances.
        /// </summary>
        public IMessageSink GetObjectSink(MarshalByRefObject obj, IMessageSink nextSink)
        {
            return new AopSink(this.MessageHandlerTypes, nextSink);
        }

        private class AopSink : IMessageSink
        {
            private IMessageHandler[] handlers;

            private IMessageSink nextSink;

            /// <summary>
            /// MessageHandlerTypes must be set, and each type needs a public parameterless
            /// constructor and must implement IMessageHandler; otherwise the object's creation
            /// throws here.
            /// </summary>
            public AopSink(Type[] handlerTypes, IMessageSink nextSink)
            {
                this.handlers = new IMessageHandler[handlerTypes.Length];
                for (int i = 0; i < handlerTypes.Length; i++)
                {
                    this.handlers[i] = (IMessageHandler) Activator.CreateInstance(handlerTypes[i]);
                }
                this.nextSink = nextSink;
            }

            public IMessageSink NextSink
            {
                get { return this.nextSink; }
            }

            public IMessage SyncProcessMessage(IMessage msg)
            {
                foreach (IMessageHandler handler in this.handlers)
                {
                    handler.SyncPreprocess(msg);
                }
                IMessage returnMessage = this.nextSink.SyncProcessMessage(msg);
                foreach (IMessageHandler handler in this.handlers)
                {
                    // returnMessage is passed by ref, so a handler can swap the reply, and each
                    // later handler sees the swapped one.
                    handler.SyncPostprocess(msg, ref returnMessage);
                }
                return returnMessage;
            }

            public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
            {
                foreach (IMessageHandler handler in this.handlers)
                {
                    handler.AyncPreprocess(msg);
                }
                // Postprocess runs as soon as the async call is dispatched, not when its reply
                // reaches replySink.
                IMessageCtrl messageCtrl = this.nextSink.AsyncProcessMessage(msg, replySink);
                foreach (IMessageHandler handler in this.handlers)
                {
                    handler.AyncPostprocess(msg, ref messageCtrl);
                }
                return messageCtrl;
            }
        }
    }
}
