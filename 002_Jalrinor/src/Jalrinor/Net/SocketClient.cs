/*
 * Implements an asynchronous TCP byte client that reports its state changes. Connect resolves the
 * host to its first IPv4 address and starts an asynchronous connect. It then blocks the caller
 * until the connect completes or times out. On success, a receive loop appends each chunk to the
 * shared StateObject buffer until the peer closes. Send resets that buffer's offset. Teardown goes
 * through Dispose, which clears the socket, so later calls find it null and do nothing.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace jalriNor.Net {
	public interface IClient<TData> : IDisposable {
		void Connect(Action callback);
		void Disconnect();
		IAsyncResult Send(TData tdata);
		IAsyncResult Recv();
	}

	public class SocketClient : IDisposable,IClient<byte[]> {
		public const int TIMEOUT_MSEC = 30;

		protected string key;
		protected string host;
		protected int port;
		protected Socket socket;
		public NetworkState netWorkState;
		protected int timeoutMSec;

		/// <summary>
		/// Holds the receive state for one client. Each BeginReceive fills tmpBuffer, and OnRecv
		/// appends those bytes to totalBuffer at currentOffset, so one accumulated message can hold
		/// at most 32 KB.
		/// </summary>
		protected class StateObject {
			public const int BUFFER_SIZE_TMP = 1024*16; //16k
			public const int BUFFER_SIZE_TOTAL = BUFFER_SIZE_TMP*2; //32k
			internal byte[] tmpBuffer = new byte[BUFFER_SIZE_TMP];
			internal byte[] totalBuffer = new byte[BUFFER_SIZE_TOTAL];
			public int currentOffset = 0;
		}

		protected ManualResetEvent timeoutEvent = new ManualResetEvent(false);
		protected StateObject stateObject = new StateObject();

		public SocketClient(string key,string host,int port,int timeoutMSec = TIMEOUT_MSEC) {
			this.key = key;
			this.host = host;
			this.port = port;
			this.timeoutMSec = timeoutMSec;
		}

		#region OnNetWorkStateChange
		public event Action<SocketClient,NetworkState> onNetWorkStateChange;
		/// <summary>
		/// Stores the new state before raising the event, so handlers that read netWorkState see
		/// the value just reported.
		/// </summary>
		private void NetWorkChanged(NetworkState state) {
			netWorkState = state;
			if(null != onNetWorkStateChange) {
				onNetWorkStateChange(this,state);
			}
		}

		#endregion

		#region Connect

		public event Action<SocketClient> postSend;

		public event Action<SocketClient> postRecv;

		public virtual void Connect(Action callback = null)
		{
			NetWorkChanged(NetworkState.CONNECTING);
			IPAddress ipAddress = null;
			try {
				IPAddress[] addresses = Dns.GetHostEntry(host).AddressList;
				foreach(IPAddress address in addresses) {
					if(AddressFamily.InterNetwork == address.AddressFamily) {
						//IPv4
						ipAddress = address;
						break;
					}
				}
			} catch(Exception e) {
				// A failed lookup reports ERROR and returns without throwing. When no IPv4 address
				// is found, the code below reports ERROR and then throws.
				Dev.Log.E("a:"+e);
				NetWorkChanged(NetworkState.ERROR);
				Dispose();
				return;
			}
			if(null == ipAddress) {
				NetWorkChanged(NetworkState.ERROR);
				throw new Exception("can not parse host : " + host);
			}
			//Start Connect.
			socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
			socket.NoDelay = true;
			// Both timeouts use timeoutMSec multiplied by 1000; with the default of 30, that is
			// 30000.
			socket.ReceiveTimeout = timeoutMSec * 1000;
			socket.SendTimeout = timeoutMSec * 1000;
			IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
			timeoutEvent.Reset();
			socket.BeginConnect(remoteEP,result =>{
				try {
				    socket.EndConnect(result);
					NetWorkChanged(NetworkState.CONNECTED);
					// Receiving is started before the callback is invoked, so the loop is already
					// running when the caller is notified.
					Recv();
					if(null != callback) {
						callback();
					}
				} catch(SocketException e) {
					Dev.Log.E("b:"+e);
					// If the waiting thread has already reported TIMEOUT, that state is kept
					// instead of being replaced by ERROR.
					if(netWorkState != NetworkState.TIMEOUT) {
						NetWorkChanged(NetworkState.ERROR);
					}
					Dispose();
				} finally {
					// Releases the thread blocked in WaitOne below, whether the connect succeeded
					// or failed.
					timeoutEvent.Set();
				}
			},socket);

			//Timeout check.
			if(!timeoutEvent.WaitOne(timeoutMSec * 1000,false)) {
				if(netWorkState != NetworkState.CONNECTED && netWorkState != NetworkState.ERROR) {
					NetWorkChanged(NetworkState.TIMEOUT);
					Dispose();
				}
			}
		}
		#endregion
		
		#region Disconnect

		public virtual void Disconnect()
		{ 
			// The socket is already cleared when DISCONNECTED is raised.
			Dispose();
			NetWorkChanged(NetworkState.DISCONNECTED);
		}

		#region Send
		/// <summary>
		/// Sends the message.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		public virtual IAsyncResult Send(byte[] buffer) {
			stateObject.currentOffset = 0;
			if(null != socket) {
				return socket.BeginSend(buffer,0,buffer.Length,SocketFlags.None,OnSend,socket);
			}
			return null;
		}

		protected virtual void OnSend(IAsyncResult asyncSend) {
			if(null != socket) {
				socket.EndSend(asyncSend);
				if(null != postSend) {
					postSend(this);
				}
			}
		}
		#endregion

		#region Recv
		public virtual IAsyncResult Recv() {
			if(null != socket) {
				return socket.BeginReceive(stateObject.tmpBuffer,0,stateObject.tmpBuffer.Length,SocketFlags.None,OnRecv,stateObject);
			}
			return null;
		}

		protected virtual void OnRecv(IAsyncResult asyncRecv) {
			if(null != socket) {
				int read = socket.EndReceive(asyncRecv);
				if(read > 0) {
					if(read > stateObject.totalBuffer.Length - stateObject.currentOffset) {
						Dev.Log.E("recv buffer full: " + (stateObject.currentOffset + read) + " > " + stateObject.totalBuffer.Length);
						Disconnect();
						return;
					}
					Array.Copy(stateObject.tmpBuffer,0,stateObject.totalBuffer,stateObject.currentOffset,read);	
					stateObject.currentOffset += read;
					// Each chunk starts the next receive. The loop continues until a zero-byte
					// read or until the buffer would overflow.
					Recv();
				} else {
					Disconnect();
					PostRecv();
				}
			}
		}

		protected void PostRecv() {
			if(null != postRecv) {
				postRecv(this);
			}
		}
		#endregion

		#region Dispose

		public virtual void Dispose()
		{
			// Shutdown errors are ignored so that Close still runs. A repeated call finds socket
			// null and does nothing.
			try {
				if(null != socket) {
					try {
						socket.Shutdown(SocketShutdown.Both);
					} catch(Exception) {
					}
					socket.Close();

					socket=null;
				}
			} catch(Exception) {
			}
		}
		#endregion

		#endregion

	}
}
