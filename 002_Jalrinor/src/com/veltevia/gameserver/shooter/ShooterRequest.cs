// The protocol's request, in protobuf-csharp-port 2.x's "Lite" shape (immutable message, Builder); protobuf-net writes the wire format.
// The .proto is not in the repository: the field numbers are ours, the fields those the game uses.
using System.IO;
using Google.ProtocolBuffers;
using ProtoBuf;

namespace com.veltevia.gameserver.shooter
{
    [ProtoContract]
    public sealed class ShooterRequest : GeneratedMessageLite<ShooterRequest, ShooterRequest.Builder>
    {
        [ProtoMember(1)]
        private int code_;
        [ProtoMember(2)]
        private string session_ = "";
        [ProtoMember(3)]
        private ShooterResponse.Types.Consume consume_;

        private ShooterRequest()
        {
        }

        public static ShooterRequest ParseFrom(byte[] data)
        {
            return Serializer.Deserialize<ShooterRequest>(new MemoryStream(data));
        }

        public int Code
        {
            get { return code_; }
        }

        public string Session
        {
            get { return session_; }
        }

        public ShooterResponse.Types.Consume Consume
        {
            get { return consume_; }
        }

        public sealed class Builder : GeneratedBuilderLite<ShooterRequest, Builder>
        {
            private ShooterRequest result = new ShooterRequest();

            public int Code
            {
                get { return result.code_; }
                set { result.code_ = value; }
            }

            public string Session
            {
                get { return result.session_; }
                set { result.session_ = value; }
            }

            public ShooterResponse.Types.Consume Consume
            {
                get { return result.consume_; }
                set { result.consume_ = value; }
            }

            public override ShooterRequest Build()
            {
                ShooterRequest built = result;
                result = (ShooterRequest)built.MemberwiseClone();
                return built;
            }
        }
    }
}
