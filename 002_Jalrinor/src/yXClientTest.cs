/*
 * Unity test script. On Start it connects a ProtocolSocketClient using the default text protocol
 * and sends one raw HTTP request. It logs state changes, the sent bytes and the decoded reply.
 */
using UnityEngine;
using jalriNor.Net;
using jalriNor.Net.Protobuf;

public class yXClientTest : MonoBehaviour {

	void Start () {
		// Expects host:port from YX_CLIENT_SERVER or a built-in default; a value without a colon
		// makes server[1] throw.
		string[] server = (System.Environment.GetEnvironmentVariable("YX_CLIENT_SERVER") ?? "172.16.8.40:8000").Split(':');
		ProtocolSocketClient client = new ProtocolSocketClient("key",server[0],int.Parse(server[1]),null);
		client.onNetWorkStateChange += delegate(SocketClient client2, NetworkState state) {
			Debug.Log("state:"+state);
		};
		client.postEncode += delegate(object obj, byte[] bytes) {
			Debug.Log("bytes:"+System.Text.Encoding.UTF8.GetString(bytes));
		};
		client.postDecode += delegate(byte[] bytes, object obj) {
			Debug.Log("obj:"+(string)obj);
		};
		// Connect blocks until the socket connects or times out, so the send below runs after
		// that.
		client.Connect();
		client.SendMessage("GET /register?id=application/vnd-fullphat.test&title=My%20Test%20App HTTP/1.1\r\nHost: 172.16.8.40:8000\r\nContent-Length: 0\r\n\r\n");
	}
}
