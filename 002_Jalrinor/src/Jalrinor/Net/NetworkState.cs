/*
 * Connection states that a SocketClient reports through its state-change event.
 */
namespace jalriNor.Net {
	public enum NetworkState {
		CLOSED = 0,
		CONNECTING = 1,
		CONNECTED = 2,
		DISCONNECTED = 3,
		TIMEOUT = 4,
		ERROR = 5,
	}
}
