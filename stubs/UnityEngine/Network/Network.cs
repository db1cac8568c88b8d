// Stand-in for Unity's legacy Network class: a server and its clients on this machine, joined over TCP
// on 127.0.0.1. It carries NetworkView RPC calls and the connection messages (OnServerInitialized,
// OnPlayerConnected, OnConnectedToServer, OnPlayerDisconnected, OnDisconnectedFromServer,
// OnFailedToConnect); what arrives is handed to the scripts on the main thread, once a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine.Simulation;

namespace UnityEngine
{
    public static class Network
    {
        enum Role { None, Server, Connecting, Client }

        // One TCP connection: on the server, a client; on a client, the server.
        sealed class Link
        {
            public TcpClient tcp;
            public NetworkStream stream;
            public int player;
            public bool saidBye;
            readonly object writeLock = new object();

            public void Send(string line)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                lock (writeLock)
                {
                    try { stream.Write(bytes, 0, bytes.Length); }
                    catch (Exception) { }   // the reader sees the connection end
                }
            }

            public void Close()
            {
                try { tcp.Close(); } catch (Exception) { }
            }
        }

        static readonly object gate = new object();
        static readonly Queue<Action> inbox = new Queue<Action>();
        static readonly List<Link> clients = new List<Link>();
        static TcpListener listener;
        static Link server;
        static Role role;
        static int me = -1;
        static int maxConnections;
        static int lastPlayer;
        static int session;     // a new one for each start and stop; what an old one sends is dropped
        static GameObject driver;

        public static NetworkPlayer player { get { return new NetworkPlayer(me); } }
        public static bool isServer { get { return role == Role.Server; } }

        public static NetworkPlayer[] connections
        {
            get
            {
                lock (gate)
                {
                    if (role == Role.Server) return clients.Select(c => new NetworkPlayer(c.player)).ToArray();
                    if (role == Role.Client) return new[] { new NetworkPlayer(0) };
                    return new NetworkPlayer[0];
                }
            }
        }

        // Games here run on one machine or a LAN: no public address.
        public static bool HavePublicAddress() { return false; }

        // Listens on 127.0.0.1:listenPort for up to `connections` clients; OnServerInitialized follows.
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            // useNat is never read, so no NAT punchthrough is tried, whereas in Unity true makes
            // the server use it.
            if (role != Role.None)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.AlreadyConnectedToServer;
            }
            // Only the loopback address is bound, so clients on other machines cannot reach this
            // server, unlike Unity's server, which other hosts on the network can join.
            TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
            try { l.Start(); }
            catch (SocketException e)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use? (" + e.Message + ")");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            EnsureDriver();
            int s;
            lock (gate)
            {
                s = ++session;
                listener = l;
                role = Role.Server;
                me = 0;
                lastPlayer = 0;
                maxConnections = connections;
                clients.Clear();
            }
            Thread t = new Thread(() => AcceptLoop(l, s)) { IsBackground = true, Name = "Network server" };
            t.Start();
            Post(s, () => Engine.Broadcast("OnServerInitialized", null));
            return NetworkConnectionError.NoError;
        }

        // Connects to a server; OnConnectedToServer or OnFailedToConnect follows. An address of this
        // machine is reached on 127.0.0.1.
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
            if (role != Role.None) return NetworkConnectionError.AlreadyConnectedToServer;
            EnsureDriver();
            int s;
            lock (gate)
            {
                s = ++session;
                role = Role.Connecting;
            }
            Thread t = new Thread(() => ConnectTo(IP, remotePort, s)) { IsBackground = true, Name = "Network client" };
            t.Start();
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect() { Disconnect(200); }

        // Closes every connection. The scripts here get OnDisconnectedFromServer at once; a server's
        // clients get it too, a client's server gets OnPlayerDisconnected.
        public static void Disconnect(int timeout)
        {
            // timeout is never read: every connection is closed at once, whereas Unity waits up to
            // that long for the disconnection notice to be delivered.
            Role was = role;
            if (was == Role.None) return;
            if (was == Role.Server || was == Role.Client)
                Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            lock (gate)
            {
                session++;
                foreach (Link c in clients) { c.Send("X"); c.Close(); }
                clients.Clear();
                if (listener != null) { try { listener.Stop(); } catch (Exception) { } listener = null; }
                if (server != null) { server.Close(); server = null; }
                role = Role.None;
                me = -1;
            }
        }

        // Called by NetworkView.RPC.
        internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
        {
            if (role != Role.Server && role != Role.Client)
            {
                Debug.LogError("Can't send RPC function since no connection was started.");
                return;
            }
            EnsureDriver();
            if (args == null) args = new object[0];
            string key = view.Key;
            string line = "R\t" + me + "\t" + (int)mode + "\t" + B64(key) + "\t" + B64(name) + NetworkArgs.Encode(args);
            bool runHere = mode == RPCMode.All || (mode == RPCMode.Server && role == Role.Server);
            if (runHere) Execute(key, name, args, me);
            if (role == Role.Server)
            {
                if (mode != RPCMode.Server) foreach (Link c in Clients()) c.Send(line);
            }
            else
            {
                Link s = server;
                if (s != null) s.Send(line);
            }
        }

        // Runs what arrived since the last frame, on the main thread.
        internal static void Flush()
        {
            Action[] work;
            lock (gate)
            {
                if (inbox.Count == 0) return;
                work = inbox.ToArray();
                inbox.Clear();
            }
            foreach (Action a in work)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static Link[] Clients() { lock (gate) return clients.ToArray(); }

        static void Post(int s, Action a)
        {
            lock (gate) inbox.Enqueue(() => { if (s == session) a(); });
        }

        static void EnsureDriver()
        {
            if (driver != null && Engine.LiveObjects().Contains(driver)) return;
            driver = new GameObject("Network (legacy networking stand-in)");
            driver.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(driver);
            driver.AddComponent<NetworkDriver>();
        }

        // ---- server side ----

        static void AcceptLoop(TcpListener l, int s)
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = l.AcceptTcpClient(); }
                catch (Exception) { return; }   // stopped
                tcp.NoDelay = true;
                Link link = new Link { tcp = tcp, stream = tcp.GetStream() };
                lock (gate)
                {
                    if (s != session) { link.Close(); return; }
                    if (clients.Count >= maxConnections)
                    {
                        link.Send("F\t" + (int)NetworkConnectionError.TooManyConnectedPlayers);
                        link.Close();
                        continue;
                    }
                    link.player = ++lastPlayer;
                    clients.Add(link);
                }
                link.Send("W\t" + link.player);
                Post(s, () => Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(link.player)));
                Thread t = new Thread(() => ReadLoop(link, s, true)) { IsBackground = true, Name = "Network server reader" };
                t.Start();
            }
        }

        static void ServerReceived(Link from, string line)
        {
            if (!line.StartsWith("R\t")) return;
            string[] f = line.Split('\t');
            RPCMode mode = (RPCMode)int.Parse(f[2]);
            object[] args = NetworkArgs.Decode(f, 5);
            if (mode != RPCMode.Server)
                foreach (Link c in Clients()) if (c != from) c.Send(line);
            Execute(UnB64(f[3]), UnB64(f[4]), args, from.player);
        }

        static void ClientLeft(Link link)
        {
            bool was;
            lock (gate) was = clients.Remove(link);
            link.Close();
            if (was) Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(link.player));
        }

        // ---- client side ----

        static void ConnectTo(string ip, int port, int s)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IPAddress address = Resolve(ip);
                if (!tcp.ConnectAsync(address, port).Wait(5000)) throw new TimeoutException();
                tcp.NoDelay = true;
            }
            catch (Exception)
            {
                try { tcp.Close(); } catch (Exception) { }
                Post(s, () =>
                {
                    role = Role.None;
                    Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                });
                return;
            }
            Link link = new Link { tcp = tcp, stream = tcp.GetStream(), player = 0 };
            lock (gate)
            {
                if (s != session) { link.Close(); return; }
                server = link;
            }
            ReadLoop(link, s, false);
        }

        static IPAddress Resolve(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address)) address = Dns.GetHostAddresses(ip).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            if (IPAddress.IsLoopback(address) || IsThisMachine(address)) return IPAddress.Loopback;
            return address;
        }

        static bool IsThisMachine(IPAddress address)
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Any(u => u.Address.Equals(address));
            }
            catch (Exception) { return false; }
        }

        static void ClientReceived(Link link, string line)
        {
            string[] f = line.Split('\t');
            switch (f[0])
            {
                case "W":
                    me = int.Parse(f[1]);
                    role = Role.Client;
                    Engine.Broadcast("OnConnectedToServer", null);
                    break;
                case "F":
                    Drop(link);
                    Engine.Broadcast("OnFailedToConnect", (NetworkConnectionError)int.Parse(f[1]));
                    break;
                case "X":
                    link.saidBye = true;
                    break;
                case "R":
                    Execute(UnB64(f[3]), UnB64(f[4]), NetworkArgs.Decode(f, 5), int.Parse(f[1]));
                    break;
            }
        }

        static void ServerLost(Link link)
        {
            Role was = role;
            Drop(link);
            if (was == Role.Client)
                Engine.Broadcast("OnDisconnectedFromServer", link.saidBye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
            else if (was == Role.Connecting)
                Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
        }

        static void Drop(Link link)
        {
            lock (gate)
            {
                session++;
                if (server == link) server = null;
                role = Role.None;
                me = -1;
            }
            link.Close();
        }

        // ---- both ----

        static void ReadLoop(Link link, int s, bool onServer)
        {
            try
            {
                StreamReader reader = new StreamReader(link.stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string l = line;
                    if (onServer) Post(s, () => ServerReceived(link, l));
                    else
                    {
                        if (l == "X") link.saidBye = true;
                        Post(s, () => ClientReceived(link, l));
                    }
                }
            }
            catch (Exception) { }
            if (onServer) Post(s, () => ClientLeft(link));
            else Post(s, () => ServerLost(link));
        }

        // Calls the [RPC] method of that name on the scripts of the NetworkView's GameObject.
        static void Execute(string key, string name, object[] args, int sender)
        {
            NetworkView view = null;
            foreach (GameObject go in Engine.LiveObjects())
            {
                foreach (NetworkView v in go.GetComponents<NetworkView>())
                    if (v.Key == key) { view = v; break; }
                if (view != null) break;
            }
            if (view == null)
            {
                Debug.LogWarning("Could't find network view with id " + key + " for RPC " + name);
                return;
            }
            // The sender argument is never put into info, so the RPC's NetworkMessageInfo does not
            // say who called it, unlike Unity, where info.sender and info.timestamp describe the
            // call.
            NetworkMessageInfo info = new NetworkMessageInfo();
            if (!NetworkArgs.Invoke(view.gameObject, name, args, info))
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.gameObject.name + "'");
        }

        internal static string B64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? "")); }
        internal static string UnB64(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
    }

    // Runs the network's received messages each frame (a hidden object kept across scene loads).
    internal sealed class NetworkDriver : MonoBehaviour
    {
        void Update() { Network.Flush(); }
    }
}
