/*
 * Adds object messaging on top of SocketClient through an AbsProtocol, or DefaultProtocol when
 * none is given. Each outgoing object is encoded and sent as one buffer. Incoming chunks
 * accumulate until the peer closes the stream, and only then is the whole buffer decoded and
 * passed to postDecode, then postRecv.
 */
using System;
using jalriNor.Net.Protocol;

namespace jalriNor.Net {
	public class ProtocolSocketClient : SocketClient {
		protected AbsProtocol protocol;

		public ProtocolSocketClient(string key,string host,int port,AbsProtocol protocol = null,int timeoutMSec = 30) : base (key,host,port,timeoutMSec) {
			if(null == protocol) {
				this.protocol = new DefaultProtocol();
			} else {
				this.protocol = protocol;
			}
		}

		public event Action<object,byte[]> postEncode;
		public event Action<byte[],object> postDecode;

		#region Protocol
		public virtual byte[] Encode(object obj) {
			return protocol.Encode(obj);
		}

		public virtual object Decode(byte[] bytes) {
			return protocol.Decode(bytes);
		}
		#endregion

		#region SendMessage
		public virtual void SendMessage(object obj) {
			// Resets the receive accumulation so the reply to this message is gathered from the
			// start of totalBuffer.
			stateObject.currentOffset = 0;
			byte[] bytes = Encode(obj);
			Send(bytes);
			// Handler exceptions are swallowed, so a failing postEncode listener cannot throw into
			// the caller after the send has begun.
			try {
				if(null != postEncode) {
					postEncode(obj,bytes);
				}
			} catch(Exception) {
			}
		}
		#endregion

		#region RcvMessage
		protected override void OnRecv(IAsyncResult asyncRecv) {
			if(null != socket) {
				int read = socket.EndReceive(asyncRecv);
				if(read > 0) {
					// For example, with 20000 bytes already held and a 16384-byte chunk, the total
					// of 36384 exceeds the 32768-byte buffer, so the connection is dropped.
					if(read > stateObject.totalBuffer.Length - stateObject.currentOffset) {
						Dev.Log.E("recv buffer full: " + (stateObject.currentOffset + read) + " > " + stateObject.totalBuffer.Length);
						Disconnect();
						return;
					}
					Array.Copy(stateObject.tmpBuffer,0,stateObject.totalBuffer,stateObject.currentOffset,read);
					stateObject.currentOffset += read;
					Recv();
				} else {
					// A zero-byte read means the peer closed the connection. The buffered bytes
					// are still readable after the socket is disposed, because they live in
					// stateObject, which is also this call's AsyncState.
					Disconnect();
					StateObject stateObject = (StateObject)asyncRecv.AsyncState;
					byte[] received = new byte[stateObject.currentOffset];
					Array.Copy(stateObject.totalBuffer,received,received.Length);
					stateObject.currentOffset = 0;
					var decoded = Decode(received);
					try {
						if(null != postDecode) {
							postDecode(received,decoded);
						}
					} catch(Exception e) {
						Dev.Log.E(e);
					}
					PostRecv();
				}
			}
		}
		#endregion
	}
}
