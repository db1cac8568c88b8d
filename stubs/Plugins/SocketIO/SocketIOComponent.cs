// Stand-in for Socket.IO for Unity's SocketIOComponent: a client of the game server's stand-in
// (stubs/Servers/GameServer) over TCP to the host and port of `url`, one JSON message a line
// ({"event":..,"data":..,"ack":..}; plain, not Socket.IO's own framing). What arrives is queued and
// handed to the handlers on the main thread, in Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOComponent : MonoBehaviour
	{
		public string url = "ws://127.0.0.1:4567/socket.io/?EIO=4&transport=websocket";

		public bool IsConnected { get { return connected; } }

		// What the reading thread hands to Update: a line, the end of the connection, or a failure.
		struct Inbound { public int generation; public string line; public bool closed; public string error; }

		readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		readonly Dictionary<int, Action<JSONObject>> acks = new Dictionary<int, Action<JSONObject>>();
		readonly Queue<Inbound> inbox = new Queue<Inbound>();
		readonly object gate = new object();
		readonly object writeLock = new object();
		TcpClient tcp;
		NetworkStream stream;
		int generation;     // a new one for each Connect; what an older connection sends is dropped
		int lastAck;
		bool connected, connecting, opened;

		public void Connect()
		{
			if (connected || connecting) return;
			connecting = true;
			opened = false;
			int gen;
			lock (gate) gen = ++generation;
			string host; int port;
			if (!ParseUrl(url, out host, out port))
			{
				connecting = false;
				Post(new Inbound { generation = gen, error = "Invalid url: " + url });
				return;
			}
			Thread t = new Thread(() => Run(host, port, gen)) { IsBackground = true, Name = "SocketIO " + url };
			t.Start();
		}

		// Ends the connection: the server is told, and "close" and "disconnect" follow once it has let go.
		public void Close()
		{
			connected = false;
			connecting = false;
			lock (gate)
			{
				if (tcp == null) return;
				try { tcp.Client.Shutdown(SocketShutdown.Send); }
				catch (Exception) { try { tcp.Close(); } catch (Exception) { } }
				tcp = null;
				stream = null;
			}
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			List<Action<SocketIOEvent>> list;
			if (!handlers.TryGetValue(ev, out list)) handlers[ev] = list = new List<Action<SocketIOEvent>>();
			list.Add(callback);
		}

		public void Emit(string ev) { Send(ev, null, null); }
		public void Emit(string ev, JSONObject data) { Send(ev, data, null); }

		void Update()
		{
			Inbound[] work;
			lock (gate)
			{
				if (inbox.Count == 0) return;
				work = inbox.ToArray();
				inbox.Clear();
			}
			foreach (Inbound item in work)
			{
				if (item.generation != generation) continue;
				if (item.error != null)
				{
					connecting = false;
					JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
					data.AddField("message", item.error);
					Dispatch("error", data);
				}
				else if (item.closed)
				{
					bool wasOpen = opened;
					connected = connecting = opened = false;
					if (wasOpen) { Dispatch("close", null); Dispatch("disconnect", null); }
				}
				else Receive(item.line);
			}
		}

		void OnDestroy() { Close(); }
		void OnApplicationQuit() { Close(); }

		void Receive(string line)
		{
			JSONObject msg = new JSONObject(line);
			JSONObject ev = msg.GetField("event");
			JSONObject data = msg.GetField("data");
			if (ev == null)
			{
				JSONObject ackId = msg.GetField("ack");
				Action<JSONObject> callback;
				if (ackId != null && acks.TryGetValue((int)ackId.i, out callback))
				{
					acks.Remove((int)ackId.i);
					try { callback(data ?? new JSONObject(JSONObject.Type.ARRAY)); }
					catch (Exception e) { Debug.LogException(e); }
				}
				return;
			}
			if (ev.str == "connect")
			{
				connected = true;
				connecting = false;
				opened = true;
				Dispatch("open", null);
				Dispatch("connect", null);
				return;
			}
			Dispatch(ev.str, data);
		}

		void Dispatch(string name, JSONObject data)
		{
			List<Action<SocketIOEvent>> list;
			if (!handlers.TryGetValue(name, out list) || list.Count == 0) return;
			SocketIOEvent e = new SocketIOEvent(name, data);
			foreach (Action<SocketIOEvent> handler in list.ToArray())
			{
				try { handler(e); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
		}

		// Sent only while connected, as the plug-in drops what is emitted without a connection.
		void Send(string ev, JSONObject data, Action<JSONObject> ack)
		{
			NetworkStream s;
			lock (gate) s = stream;
			if (!connected || s == null) return;
			StringBuilder sb = new StringBuilder();
			sb.Append("{\"event\":").Append(JsonConvert.ToString(ev));
			if (data != null) sb.Append(",\"data\":").Append(data.ToString());
			if (ack != null)
			{
				int id = ++lastAck;
				acks[id] = ack;
				sb.Append(",\"ack\":").Append(id);
			}
			sb.Append("}\n");
			byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
			lock (writeLock)
			{
				try { s.Write(bytes, 0, bytes.Length); }
				catch (Exception) { }   // the reading thread sees the connection end
			}
		}

		void Post(Inbound item)
		{
			lock (gate) inbox.Enqueue(item);
		}

		// The connection's thread: connects, then queues each line until the server lets go.
		void Run(string host, int port, int gen)
		{
			TcpClient client = new TcpClient();
			try
			{
				IPAddress address;
				if (!IPAddress.TryParse(host, out address))
					address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
				if (!client.ConnectAsync(address, port).Wait(5000)) throw new TimeoutException("connect timed out");
				client.NoDelay = true;
			}
			catch (Exception e)
			{
				try { client.Close(); } catch (Exception) { }
				Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
				Post(new Inbound { generation = gen, error = inner.Message });
				return;
			}
			NetworkStream s = client.GetStream();
			lock (gate)
			{
				if (gen != generation) { client.Close(); return; }
				tcp = client;
				stream = s;
			}
			try
			{
				StreamReader reader = new StreamReader(s, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Length > 0) Post(new Inbound { generation = gen, line = line });
			}
			catch (Exception) { }
			try { client.Close(); } catch (Exception) { }
			lock (gate)
			{
				if (tcp == client) { tcp = null; stream = null; }
			}
			Post(new Inbound { generation = gen, closed = true });
		}

		static bool ParseUrl(string url, out string host, out int port)
		{
			host = null; port = 0;
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Port <= 0) return false;
			host = uri.Host;
			port = uri.Port;
			return true;
		}
	}
}
