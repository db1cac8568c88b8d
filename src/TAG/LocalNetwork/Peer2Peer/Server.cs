using System.Net.Sockets;

namespace TAG.LocalNetwork.Peer2Peer {
	/// <summary>
	/// Server class used by Network Manager for storing information about all servers it found on LAN
	/// </summary>
	public class Server {
		/// <summary>
		/// Create a Server
		/// </summary>
		/// <param name="n">name of server</param>
		/// <param name="a">address of server</param>
		/// <param name="p">port of server</param>
		public Server(string n, string a, int p) {
			// In the search flow, name holds the reply text and address the replying host.
			this.name = n;
			this.address = a;
			this.port = p;
		}
		public string name {
			get;
			set;
		}
		public string address {
			get;
			set;
		}
		/// <summary>
		/// Holds the UDP port the reply came from. ConnectToServer does not use it.
		/// </summary>
		public int port {
			get;
			set;
		}
	}
}
