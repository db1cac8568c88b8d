// Part of the stand-in for the game's Node/Socket.IO server: the socket side. TCP on 127.0.0.1, one
// JSON message a line. A client sends {"event":name,"data":json,"ack":n?}; the server sends
// {"event":name,"data":json} and, for a message with "ack", {"ack":n,"data":[result]}. The first line a
// client gets is {"event":"connect","data":{"sid":id}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    // One client socket.
    internal sealed class GameConnection
    {
        public string sid;
        public int userId;                  // 0 until the client names one or the server gives a guest id
        public readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        public GameRoom room;
        public TcpClient tcp;
        readonly object writeLock = new object();

        public void Send(string ev, JToken data)
        {
            Write(new JObject { ["event"] = ev, ["data"] = data ?? JValue.CreateNull() });
        }

        public void Ack(int id, JToken result)
        {
            Write(new JObject { ["ack"] = id, ["data"] = new JArray(result ?? JValue.CreateNull()) });
        }

        void Write(JObject message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
            lock (writeLock)
            {
                try { tcp.GetStream().Write(bytes, 0, bytes.Length); }
                catch (Exception) { }   // its reader sees the connection end
            }
        }

        public void Close() { try { tcp.Close(); } catch (Exception) { } }
    }

    /// <summary>
    /// Clients talk to this host over plain TCP, unlike a real Socket.IO server, which carries its
    /// packets over Engine.IO on WebSocket or HTTP long-polling, so a stock Socket.IO client cannot
    /// connect to it.
    /// </summary>
    internal sealed class GameSocketHost
    {
        readonly GameState state;
        readonly TcpListener listener;
        readonly List<GameConnection> open = new List<GameConnection>();
        volatile bool stopped;

        public int Port { get; private set; }

        public GameSocketHost(GameState state, int port)
        {
            this.state = state;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
        }

        public void Stop()
        {
            stopped = true;
            try { listener.Stop(); } catch (Exception) { }
            lock (open)
            {
                foreach (GameConnection c in open) c.Close();
                open.Clear();
            }
        }

        void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                tcp.NoDelay = true;
                GameConnection c = new GameConnection { tcp = tcp };
                lock (open)
                {
                    if (stopped) { c.Close(); return; }
                    open.Add(c);
                }
                new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "GameServer client" }.Start();
            }
        }

        void ReadLoop(GameConnection c)
        {
            state.Connected(c);
            try
            {
                StreamReader reader = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    JObject message;
                    try { message = JObject.Parse(line); }
                    catch (JsonException) { continue; }
                    string ev = (string)message["event"];
                    if (ev == null) continue;
                    JToken result = state.Handle(c, ev, message["data"]);
                    JToken ack = message["ack"];
                    if (ack != null && ack.Type == JTokenType.Integer) c.Ack((int)ack, result);
                }
            }
            catch (Exception) { }
            state.Disconnected(c);
            c.Close();
            lock (open) open.Remove(c);
        }
    }
}
