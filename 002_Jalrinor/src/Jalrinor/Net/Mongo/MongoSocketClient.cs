/*
 * Sets up a socket client whose single protocol turns any object into the UTF-8 bytes of its
 * ToString() text and turns received bytes back into a UTF-8 string.
 */
using System.Text;

using jalriNor.Net;
using jalriNor.Net.Protocol;
using System.Net.Sockets;

namespace jalriNor.Net.Mongo
{
    public class MongoSocketClient : ProtocolSocketClient
    {
        /// <summary>
        /// timeoutMSec is passed unchanged to the base client.
        /// </summary>
        public MongoSocketClient(string key, string host, int port, int timeoutMSec = 30)
            : base(key, host, port, new MongoSocketProtocol(), timeoutMSec)
        {
        }
    }
    public class MongoSocketProtocol : SingleProtocol
    {
        public MongoSocketProtocol()
            : base(new MongoSocketEncoder(), new MongoSocketDecoder())
        {
        }
    }
    public class MongoSocketEncoder : AbsEncoder
    {
        public MongoSocketEncoder() { }

        public override byte[] Encode(object obj)
        {
            // A null obj throws here because ToString is called on it.
            return Encoding.UTF8.GetBytes(obj.ToString());
        }
    }
    public class MongoSocketDecoder : AbsDecoder
    {
        public MongoSocketDecoder()
            : base()
        {
        }

        public override object Decode(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
