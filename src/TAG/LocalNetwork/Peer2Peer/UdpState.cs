using System.Net;
using System.Net.Sockets;

namespace TAG.LocalNetwork.Peer2Peer {
	/// <summary>
	/// The state handed to a UDP receive callback: the client that listens and the end point it listens on.
	/// </summary>
	public class UdpState {
		public IPEndPoint e;
		public UdpClient u;
	}
}
