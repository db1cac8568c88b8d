/*
 * Finds and hosts local-network game sessions, with a UDP handshake for discovery and Unity's
 * built-in networking for the game itself. A client opens a broadcast listener (ListenServer),
 * then broadcasts that listener's port to port 15000 (FindServer). A host listening there
 * (ListenForClients) replies to that port with its game name, and the client records the host in
 * localServers. The receive callback only stores the host and sets a flag, and Update raises
 * onServerFound on the main loop. Unity network messages such as OnPlayerConnected are forwarded
 * to static events, so subscribers need no reference to the component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;


namespace TAG.LocalNetwork.Peer2Peer
{
	/// <summary>
	/// Adds host start-up to the game-wide network manager contract; the defaults are the gameplay
	/// port (25000) and the discovery port (15000) used throughout this class.
	/// </summary>
	public interface INetworkManager : global::INetworkManager {
		void InitializeServer(string gameName, int noOfPlayers = 2, int port = 25000, int listeningPort = 15000);		
	}

	public class NetworkManager: MonoBehaviour,INetworkManager 
	{
		public  delegate void OnConnectedToNetworkServer ();
		
		public  delegate void OnNetworkServerInitialized ();
		
		public  delegate void OnNetworkPlayerConnected (NetworkPlayer player);
		
		public  delegate void OnNetworkDisconnectFromServer (NetworkDisconnection info);
		
		public  delegate void OnNetworkFailedToConnect (NetworkConnectionError info);
		
		public  delegate void OnNetworkPlayerDisConnected (NetworkPlayer player);
		
		public  delegate void OnNetworkServerFound (Server server);
		
		/// <summary>
		/// Static events, so handlers subscribe on the type and stay attached across instances
		/// until they are removed.
		/// </summary>
		public static event OnConnectedToNetworkServer onConnectedToNetworkServer;
		
		public static event OnNetworkServerInitialized onNetworkServerInitialized;
		
		public static event OnNetworkPlayerConnected onNetworkPlayerConnected;
		
		public static event OnNetworkDisconnectFromServer onNetworkDisconnectFromServer;
		
		public static event OnNetworkFailedToConnect onNetworkFailedToConnect;
		
		public static event OnNetworkPlayerDisConnected onNetworkPlayerDisConnected;

		public static event OnNetworkServerFound onServerFound;
		
		/// <summary>
		/// Each Raise helper checks for null because invoking an event with no handlers would throw
		/// a NullReferenceException.
		/// </summary>
		public static void RaiseOnConnectedToNetworkServer ()
		{
			if (NetworkManager.onConnectedToNetworkServer != null) {
				NetworkManager.onConnectedToNetworkServer ();
			}
		}
		
		public static void RaiseOnNetworkServerInitialized ()
		{
			if (NetworkManager.onNetworkServerInitialized != null) {
				NetworkManager.onNetworkServerInitialized ();
			}
		}
		
		public static void RaiseOnNetworkPlayerConnected (NetworkPlayer player)
		{
			if (NetworkManager.onNetworkPlayerConnected != null) {
				NetworkManager.onNetworkPlayerConnected (player);
			}
		}
		
		public static void RaiseOnNetworkDisconnectFromServer (NetworkDisconnection info)
		{
			if (NetworkManager.onNetworkDisconnectFromServer != null) {
				NetworkManager.onNetworkDisconnectFromServer (info);
			}
		}
		
		public static void RaiseOnNetworkFailedToConnect (NetworkConnectionError info)
		{
			if (NetworkManager.onNetworkFailedToConnect != null) {
				NetworkManager.onNetworkFailedToConnect (info);
			}
		}
		
		public static void RaiseOnNetworkPlayerDisConnected (NetworkPlayer player)
		{
			if (NetworkManager.onNetworkPlayerDisConnected != null) {
				NetworkManager.onNetworkPlayerDisConnected (player);
			}
		}
		
		public static void RaiseOnServerFound (Server server)
		{
			if (NetworkManager.onServerFound != null) {
				NetworkManager.onServerFound (server);
			}
		}
		

		/// <summary>
		/// Set in Awake, so it points at the most recently awakened component.
		/// </summary>
		public static NetworkManager Instance = null;
		

		// Config
		private float networkUpdateIntervalMax = 0.1f;
		// Private variables
		private GameObject PlayerObject;
		private int playerCount = 0;
		private string multiGameName;
		public NetworkView networkView;
		private float nextNetworkUpdateTime = 0;
		private Vector3 lastPlayerPosition = new Vector3(0.0f,0.0f,0.0f);

		
		//For Broadcast
		private UdpClient broadcastClient=null;
		private IPEndPoint broadcastEndPoint=null;
		
		private string ServerAddress;
		private int listenPort;
		private bool isNewServerFound = false;	//used for notifying callback method done finding server request, Update method will call OnServerFound method  
		public static bool waitingResponse=false;
		public string receiveData=string.Empty;
		public string sentData=string.Empty;
		public string LocalAddress = "127.0.0.1"; 
		/// <summary>
		/// When true, StartServer never asks for NAT traversal; when false, it asks only if the
		/// machine lacks a public address.
		/// </summary>
		public bool LANOnly=true;
		
		
		//For Listening Server Initialization
		public  UdpClient clientUDP;
		/// <summary>
		/// Host-side discovery socket state, replaced on every ListenForClients call; uc1 is the
		/// socket DisconnectFromNetwork closes on the host.
		/// </summary>
		private IPEndPoint ep1;
		private UdpClient uc1;
		private UdpState us1;
		private AsyncCallback ac1;
		/// <summary>
		/// Last reply port decoded from a client's search message.
		/// </summary>
		public  int clientPort=0;
		/// <summary>
		/// Hosts found since the last RefreshServers or ClearLocalServer, in arrival order; Update
		/// only reads the last entry.
		/// </summary>
		private List<Server> localServers=new List<Server>();
		// Where FindServer sends its search: the LAN's broadcast address (a setting; the host and tests use 127.0.0.1).
		public static IPAddress BroadcastAddress = IPAddress.Broadcast;
		
		//For Network
		public int netstate;


		private void Awake() {
			Instance = this;
		}

		private void Start ()
		{
		}

		/**
    Raises network server found event in Update method for the last server found.
	*/
		private void Update ()
		{
			// The flag is a bool, not a count: if two replies arrive within one frame, both are
			// stored but only the second is raised.
			if (isNewServerFound) {
				isNewServerFound = false;
				if (onServerFound != null) {
					onServerFound (localServers [(localServers.Count - 1)]);
				}
			}

		}

		public string GetLocalPlayerID() {
			return Network.player.ToString();
		}
		public void OnWinMessageOkay() {
			DisconnectFromNetwork();
		}
		
		/**
    Listen for Broadcast Message ,currently default port is used for Broadcast Listener
	*/
		public void ListenServer ()
		{

			//Close Client UDP if Already Open
			try {
				if(clientUDP!=null)
					clientUDP.Close();

				// listenPort starts at the value RefreshServers set and moves up after each failed
				// bind.
				IPEndPoint ep = new IPEndPoint(IPAddress.Any, listenPort);
				UdpClient uc = new UdpClient(ep);
				clientUDP=uc;

				UdpState u = new UdpState();
				u.e = ep;
				u.u = uc;

				// The receive completes on a worker thread in ListenServerCallback; the UdpState
				// carries the socket and endpoint there.
				uc.BeginReceive(new AsyncCallback(this.ListenServerCallback), u);
				this.broadcastClient=uc; 
				broadcastEndPoint=ep;

				Debug.Log ("Broadcast listener opened on port " + broadcastEndPoint.Port.ToString());
			} 
			catch(Exception) {
				// Any failure retries on the next port: starting from 15001, this tries 15001
				// through 16000, then stops with only a log message.
				if(listenPort<16000) {
					listenPort++;
					ListenServer();

				}
				else {
					Debug.Log("Sorry Try To Enter Other Port No");
				}
			}

		}

		/**
    Initiate to search for Server for a game session
	*/
		public void FindServer ()
		{
			UdpClient uc = new UdpClient ();
			// The search message is just the listener's port as four BitConverter bytes, which
			// ListenForClientsCallback decodes with BitConverter.ToInt32; broadcastEndPoint must
			// already have been set by ListenServer.
			byte[] datagram = BitConverter.GetBytes(broadcastEndPoint.Port);
			uc.EnableBroadcast=true;
			// Hosts listen on 15000 by default, the same port ListenForClientsCallback reopens on.
			IPEndPoint ep = new IPEndPoint (BroadcastAddress, 15000);
			uc.BeginSend (datagram, datagram.Length, ep, new AsyncCallback (FindServerCallback), uc);
			waitingResponse = true;
			Debug.Log ("Find server message sent on broadcast listener");
		}
		
		public void FindServerCallback (IAsyncResult ar)
		{
			// Each search uses a throwaway client, closed once the send completes.
			UdpClient uc_animate = (UdpClient)ar.AsyncState;
			int bytesSent = uc_animate.EndSend (ar);
			uc_animate.Close ();
		}

		/**
    call back after receiving Broadcase Message
	*/
		public void ListenServerCallback (IAsyncResult ar)
		{

			UdpClient uc = ((UdpState)(ar.AsyncState)).u;

			IPEndPoint ep = ((UdpState)(ar.AsyncState)).e;

			Byte[] data;
			try {
				// EndReceive overwrites ep with the sender's endpoint, so the address and port
				// below belong to the socket the host replied from, not to this listener.
				data =uc.EndReceive(ar, ref ep);
			}
			catch(ObjectDisposedException) {
				// The listener was closed while this receive was pending.
				return;
			}

			// The payload is the host's game name in ASCII, as ListenForClientsCallback sends it.
			receiveData=System.Text.Encoding.ASCII.GetString(data);

			Debug.Log("AP: "+ep.Port.ToString());
			
			AddLocalServer(receiveData,ep.Address.ToString(),ep.Port);
			Debug.Log("Server responded to find server message over broadcast listener");
			
			

			// Each listener takes one reply, then is closed and reopened on the current listenPort
			// so further hosts can still answer.
			uc.Close ();

			Debug.Log ("Broadcast listener closed");

			ListenServer();
		}
		
		public void StopBroadcastListener() {
			// Closing the socket ends the pending receive, whose callback then returns at its
			// ObjectDisposedException catch without reopening.
			broadcastClient.Close();
			Debug.Log ("Broadcast listener closed");
		}
		
		public void ConnectToServer(string address, int port) {
			Debug.Log ("P : " + port);
			try
			{
				Network.Connect(address, 25000);
			}
			catch(Exception e){
				Debug.Log ("zdfzsdfdf : " + e.Message);
			}
		}
		
		public void DisconnectFromNetwork() {
			// Closing the UDP socket stops discovery traffic: on the host, the pending
			// ListenForClientsCallback exits without listening again, and on a client,
			// ListenServerCallback does the same.
			if(Network.isServer) {
				// Server (Host) mode
				uc1.Close();
				Network.Disconnect();
			}
			else {
				// Client mode
				// stops UDP client listening for response from server
				clientUDP.Close();
				Network.Disconnect();

			}
			
		}
		public void MName(IAsyncResult ar){
			
		}
		
		public void ListenForClients (string g,int listeningPort = 15000)
		{
			
			// Binds on all interfaces; the callback closes uc1 before calling back in, so the port
			// is free again.
			ep1 = new IPEndPoint (IPAddress.Any, listeningPort);
			uc1 = new UdpClient (ep1);
			us1 = new UdpState ();
			us1.e = ep1;
			us1.u = uc1;
			ac1 = new AsyncCallback (ListenForClientsCallback); 
			//BeginReceive ensures the next request is called upon completion of ListenForClientsCallback
			uc1.BeginReceive (ac1, us1);
			multiGameName=g;
			waitingResponse = true;
			Debug.Log ("Server listening port opened");
			
		}
		
		public void ListenForClientsCallback (IAsyncResult ar)
		{  
			Debug.Log ("Client message received on server listening port");
			
			// Listen all UDP messages from client to find server
			
			UdpClient uc_before_reply = ((UdpState)(ar.AsyncState)).u;
			
			IPEndPoint ep = ((UdpState)(ar.AsyncState)).e;
			
			byte[] data;
			try {
				data = uc_before_reply.EndReceive (ar, ref ep);
			}
			catch (ObjectDisposedException) {
				// The listening port was closed while this receive was pending.
				return;
			}
			
			// Null data or fewer than four bytes decodes to 0, which the range check rejects;
			// valid ports are 1 to 65535. Example: the bytes of 15001 decode to 15001, and the
			// reply goes to the sender's address on that port.
			int requestedPort = (data != null && data.Length >= sizeof(int)) ? BitConverter.ToInt32 (data, 0) : 0;
			
			if (requestedPort > IPEndPoint.MinPort && requestedPort <= IPEndPoint.MaxPort) {
				clientPort = requestedPort;
				Debug.Log ("Client is listening for reply on broadcast port " + clientPort.ToString ());
							
				sentData = multiGameName;
				byte[] datagram = System.Text.Encoding.ASCII.GetBytes (sentData);
				
				// A separate short-lived client sends the reply, so the listening socket can be
				// closed and reopened independently.
				UdpClient uc = new UdpClient ();
				
				IPEndPoint client_ep = new IPEndPoint (ep.Address, clientPort); 
				
				uc.BeginSend (datagram, datagram.Length, client_ep, 
				              new AsyncCallback (RespondClientCallback), uc);			           
			}
			else {
				Debug.Log ("Ignoring malformed find server message");
			}
			
			// Closed and reopened after every message, whether or not it was answered.
			uc_before_reply.Close ();
			
			Debug.Log ("server listening port closed");
			
			//Listening Client again
			ListenForClients(multiGameName,15000);
			
			waitingResponse = true;
			
		}
		
		
		public void RespondClientCallback (IAsyncResult ar)
		{
			UdpClient uc = (UdpClient)ar.AsyncState;
			int bytesSent = uc.EndSend (ar);
			uc.Close ();
			
			waitingResponse = true;
		}


		/**
		Initialize Server for game  by Game Host
		*/
		public void InitializeServer(string gameName,int noOfPlayers = 2,int port = 25000,int listeningPort = 15000) {

			// An empty name starts nothing; otherwise the game server starts before the discovery
			// listener, so a host answers searches only after Network.InitializeServer has been
			// called.
			if(gameName!=string.Empty){
				StartServer(noOfPlayers,port);
				ListenForClients(gameName,listeningPort);
			}
		}

		/**
		Initialize Server and Starts Listening
		*/
		public void StartServer(int noOfPlayer,int port) {

			// Calling again while already a server does nothing.
			if(!Network.isServer){
				bool PortForwarding=false;
				if(LANOnly)
					PortForwarding=false;
				else
					PortForwarding=!Network.HavePublicAddress();
				Debug.Log ("Players : " + noOfPlayer);
				Network.InitializeServer(noOfPlayer,port,PortForwarding);
			}
		}
		
		/**
		Refresh all Servers
		*/
		
		public void RefreshServers (int pNo = 15001)
		{
			// Stored for ListenServer, which may raise it if the bind fails.
			listenPort = pNo;
			localServers.Clear ();
			// The old listener is closed first, or its still-bound port would make the new bind
			// fail when pNo is unchanged.
			if (broadcastClient != null) {
				StopBroadcastListener();
			}
			// The listener must be open before FindServer, because the search carries the
			// listener's port and a reply can arrive at once.
			ListenServer ();
			FindServer ();
		}

		/// <summary>
		/// Runs on the receive callback's thread, so it only stores the host and leaves the event
		/// to the main loop.
		/// </summary>
		private void AddLocalServer (string n, string a, int port)
		{
			localServers.Add (new Server (n, a, port));
			isNewServerFound = true; // OnNetworkServerFound event raise happens in Update method 
		}
		
		public void ClearLocalServer ()
		{
			localServers.Clear ();
		}
		
		

		// Other network related functions
		private void OnDisconnectedFromServer (NetworkDisconnection info)
		{
			// A host's own disconnect is not forwarded; only clients raise
			// onNetworkDisconnectFromServer.
			if (!Network.isServer) {
				RaiseOnNetworkDisconnectFromServer(info);
			}
		}


		/// <summary>
		/// This and the following handlers are Unity network messages, called by the engine on this
		/// component, and each only forwards to its static event.
		/// </summary>
		private void OnFailedToConnect (NetworkConnectionError error)
		{
			RaiseOnNetworkFailedToConnect(error);
		}
		

		private void OnPlayerConnected (NetworkPlayer player)
		{
			RaiseOnNetworkPlayerConnected (player);

		}

		private void OnPlayerDisconnected (NetworkPlayer player)
		{
			RaiseOnNetworkPlayerDisConnected (player);
		}


		
		
		private void OnServerInitialized ()
		{
			RaiseOnNetworkServerInitialized();
		}
		
		private void OnConnectedToServer ()
		{
			RaiseOnConnectedToNetworkServer ();
		}

		
		private void OnServerFound (Server server)
		{
			Debug.Log ("Found Server");
			RaiseOnServerFound (server);
		}
		public void InitConfigs() {
		}

		
	}
}
