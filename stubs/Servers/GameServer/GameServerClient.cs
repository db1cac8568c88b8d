// Part of the stand-in for the game's Node/Socket.IO server: a plain client of its socket side, for a
// test or a tool that plays the other player through the server's own protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public sealed class GameServerClient : IDisposable
    {
        readonly TcpClient tcp;
        readonly List<KeyValuePair<string, JToken>> unread = new List<KeyValuePair<string, JToken>>();
        readonly object gate = new object();
        bool closed;

        // Connects to the socket side on 127.0.0.1 and waits for its "connect".
        public GameServerClient(int port)
        {
            tcp = new TcpClient();
            tcp.Connect("127.0.0.1", port);
            tcp.NoDelay = true;
            new Thread(Read) { IsBackground = true, Name = "GameServerClient" }.Start();
            WaitFor("connect");
        }

        public void Emit(string ev, JToken data = null)
        {
            JObject message = new JObject { ["event"] = ev };
            if (data != null) message["data"] = data;
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
            tcp.GetStream().Write(bytes, 0, bytes.Length);
        }

        // The data of the first event of that name not read yet; throws after the timeout.
        public JToken WaitFor(string ev, int timeoutMs = 5000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (true)
                {
                    int i = unread.FindIndex(p => p.Key == ev);
                    if (i >= 0) { JToken data = unread[i].Value; unread.RemoveAt(i); return data; }
                    TimeSpan left = end - DateTime.UtcNow;
                    if (closed || left <= TimeSpan.Zero) throw new TimeoutException("No \"" + ev + "\" from the game server");
                    Monitor.Wait(gate, left);
                }
            }
        }

        public void Dispose() { try { tcp.Close(); } catch (Exception) { } }

        void Read()
        {
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject m = JObject.Parse(line);
                    if (m["event"] == null) continue;
                    lock (gate) { unread.Add(new KeyValuePair<string, JToken>((string)m["event"], m["data"])); Monitor.PulseAll(gate); }
                }
            }
            catch (Exception) { }
            lock (gate) { closed = true; Monitor.PulseAll(gate); }
        }
    }
}
