// The protocol's request, in protobuf-csharp-port 2.x's "Lite" shape (immutable message, Builder); protobuf-net writes the wire format.
// The .proto is not in the repository: the field numbers are ours, the fields those the game uses.
using System.IO;
using Google.ProtocolBuffers;
using ProtoBuf;

namespace com.veltevia.gameserver.shooter
{
    /// <summary>
    /// The ProtoMember numbers, not the member names, decide which wire field is read into which
    /// member. Renumbering one changes what the server receives in that slot.
    /// </summary>
    [ProtoContract]
    public sealed class ShooterRequest : GeneratedMessageLite<ShooterRequest, ShooterRequest.Builder>
    {
        [ProtoMember(1)]
        private int code_;
        [ProtoMember(2)]
        private string session_ = "";
        /// <summary>
        /// Unlike the string fields, this has no initializer. A request built without setting
        /// Consume, which is every request except the one ShooterClientPool.Consume makes, carries
        /// null here.
        /// </summary>
        [ProtoMember(3)]
        private ShooterResponse.Types.Consume consume_;
        [ProtoMember(4)]
        private string name_ = "";
        [ProtoMember(5)]
        private int level_;
        [ProtoMember(6)]
        private string weapon1_ = "";
        [ProtoMember(7)]
        private string weapon2_ = "";
        [ProtoMember(8)]
        private string enemyId_ = "";
        [ProtoMember(9)]
        private string result_ = "";

        /// <summary>
        /// The constructor is private, so outside code gets a request only through Builder.Build or
        /// ParseFrom.
        /// </summary>
        private ShooterRequest()
        {
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream and lets protobuf-net fill a new request from it.
        /// After that, the read-only getters below are the only way outside code sees its fields.
        /// </summary>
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

        public string Name
        {
            get { return name_; }
        }

        public int Level
        {
            get { return level_; }
        }

        public string Weapon1
        {
            get { return weapon1_; }
        }

        public string Weapon2
        {
            get { return weapon2_; }
        }

        public string EnemyId
        {
            get { return enemyId_; }
        }

        public string Result
        {
            get { return result_; }
        }

        /// <summary>
        /// The builder edits one pending request in place through its setters, with no checks. A
        /// field that is never set keeps the initial value the message gave it.
        /// </summary>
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

            public string Name
            {
                get { return result.name_; }
                set { result.name_ = value; }
            }

            public int Level
            {
                get { return result.level_; }
                set { result.level_ = value; }
            }

            public string Weapon1
            {
                get { return result.weapon1_; }
                set { result.weapon1_ = value; }
            }

            public string Weapon2
            {
                get { return result.weapon2_; }
                set { result.weapon2_ = value; }
            }

            public string EnemyId
            {
                get { return result.enemyId_; }
                set { result.enemyId_ = value; }
            }

            public string Result
            {
                get { return result.result_; }
                set { result.result_ = value; }
            }

            /// <summary>
            /// Hands out the pending request and keeps editing a shallow copy, so later setters
            /// don't change what was returned. For example, Code = 5, Build() -&gt; r1, Code = 6,
            /// Build() -&gt; r2 leaves r1.Code at 5. Any Consume object is shared by both results.
            /// </summary>
            public override ShooterRequest Build()
            {
                ShooterRequest built = result;
                result = (ShooterRequest)built.MemberwiseClone();
                return built;
            }
        }
    }
}
