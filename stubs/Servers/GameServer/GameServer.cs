// Stand-in for the game's Node/Socket.IO server and its HTTP API: started by the host and the tests on
// 127.0.0.1. The socket side (TCP, one JSON message a line: {"event","data","ack"}) keeps users, rooms,
// the room list, challenges and relays game messages; the HTTP side answers user/login,
// user/online-playing, the random profile and the fake-or-real report from the same state.
using System;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public static class GameServer
    {
        public const string LoginPath = "/user/login";
        public const string OnlinePlayingPath = "/user/online-playing";
        public const string RandomProfilePath = "/random-profile";
        public const string FakeOrRealPath = "/fake-or-real";

        static readonly object gate = new object();
        static GameState state;
        static GameSocketHost sockets;
        static GameHttpHost http;

        public static bool IsRunning { get { lock (gate) return state != null; } }
        public static int SocketPort { get; private set; }
        public static int HttpPort { get; private set; }

        // What the game's SocketIOComponent.url is set to.
        public static string SocketUrl { get { return "ws://127.0.0.1:" + SocketPort + "/socket.io/?EIO=4&transport=websocket"; } }
        // The HTTP API's base address, ending in '/' (what URLConstants.ServerAddress is set to: the
        // paths below follow it).
        public static string HttpUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }
        public static string LoginUrl { get { return "http://127.0.0.1:" + HttpPort + LoginPath; } }

        // Starts both sides on 127.0.0.1 with a fresh state; a port of 0 takes a free one (see SocketPort
        // and HttpPort). Throws when a port is taken.
        public static void Start(int socketPort, int httpPort)
        {
            lock (gate)
            {
                if (state != null) Stop();
                GameState s = new GameState();
                GameSocketHost so = new GameSocketHost(s, socketPort);
                GameHttpHost h;
                try { h = new GameHttpHost(s, httpPort == 0 ? FreePort() : httpPort); }
                catch { so.Stop(); throw; }
                state = s;
                sockets = so;
                http = h;
                SocketPort = so.Port;
                HttpPort = h.Port;
                s.httpUrl = HttpUrl;
            }
        }

        // Closes every connection and both listeners; the state goes with them.
        public static void Stop()
        {
            lock (gate)
            {
                if (sockets != null) sockets.Stop();
                if (http != null) http.Stop();
                sockets = null;
                http = null;
                state = null;
            }
        }

        // The server's state, as JSON, for tests and logs.
        public static JArray OpponentReports() { GameState s = Current(); return s == null ? new JArray() : s.ReportsJson(); }
        // The last 1000 events the sockets sent: {"sid","user","event","data"}, oldest first.
        public static JArray EventLog() { GameState s = Current(); return s == null ? new JArray() : s.LogJson(); }

        static GameState Current() { lock (gate) return state; }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
