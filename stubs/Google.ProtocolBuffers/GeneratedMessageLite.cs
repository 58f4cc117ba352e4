// Stand-in for protobuf-csharp-port 2.x's "Lite" runtime (Google.ProtocolBuffers): the bases of the generated messages and builders; protobuf-net writes the wire format.
using System.IO;

namespace Google.ProtocolBuffers
{
    public abstract class GeneratedMessageLite<TMessage, TBuilder>
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>
    {
        public byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, (TMessage)this);
                return stream.ToArray();
            }
        }
    }

    public abstract class GeneratedBuilderLite<TMessage, TBuilder>
        where TMessage : GeneratedMessageLite<TMessage, TBuilder>
        where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>
    {
        public abstract TMessage Build();
    }
}
