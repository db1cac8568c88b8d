// Part of the Photon cloud stand-in (not of PUN): PhotonCloud served on 127.0.0.1 over TCP, one JSON message a
// line, by the first game on this machine; every game's PUN client and chat client connect to it through a
// CloudLink. A client sends {"op", "id"?, ...}: what it asks of the cloud, answered {"re": id, ...} when it has an
// id; the cloud sends {"ev", ...}: what it tells the client's peer. Photon's values keep their types on the way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon.Chat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Start binds a listener on the loopback address and hands it to a background accept thread, which
/// gives each new socket a CloudConnection with its own serving thread. Every request line is
/// handled under a lock on the shared PhotonCloud instance, so requests from all games and from
/// test players run one at a time, and a reply is written only when the request carried an id. When
/// a client's stream ends or fails, its connection leaves the cloud's room side and chat side
/// before the socket closes. On the game side, CloudLink's reader thread sorts incoming lines into
/// replies keyed by id and queued events. Call waits on that lock until its reply comes, the link
/// closes or ten seconds pass, and TakeEvents hands the queued events to Dispatch on the taker's
/// thread. CloudCodec tags Hashtables and Vector3s by shape, and arrays and other values with their
/// type's full name, and rebuilds them from those names.
/// </summary>
public static class PhotonCloudServer
{
    // The port the clients connect to; Start sets it to the one it serves on.
    public static int Port = 4530;

    static TcpListener listener;

    public static bool IsRunning { get { return listener != null; } }

    // Serves on the port (0: a free one); throws when it is taken.
    public static void Start(int port)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        listener = l;
        Port = ((IPEndPoint)l.LocalEndpoint).Port;
        new Thread(() => Accept(l)) { IsBackground = true, Name = "Photon cloud" }.Start();
    }

    public static void Stop()
    {
        if (listener != null) listener.Stop();
        listener = null;
    }

    static void Accept(TcpListener l)
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = l.AcceptTcpClient(); }
            catch (Exception) { return; }
            var peer = new CloudConnection(PhotonCloud.Instance, tcp);
            new Thread(peer.Serve) { IsBackground = true, Name = "Photon cloud client" }.Start();
        }
    }
}

// One client's connection, on the cloud's side: its PUN peer and its chat user.
internal sealed class CloudConnection : CloudPeer, IChatPeer
{
    readonly PhotonCloud cloud;
    readonly TcpClient tcp;
    readonly StreamWriter writer;
    string chatUserId;

    internal CloudConnection(PhotonCloud cloud, TcpClient tcp)
    {
        this.cloud = cloud;
        this.tcp = tcp;
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
    }

    internal void Serve()
    {
        try
        {
            using (var reader = new StreamReader(tcp.GetStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject m = JObject.Parse(line);
                    JObject reply;
                    lock (cloud) reply = Handle(m);
                    if (m["id"] != null) Send(reply ?? new JObject(), "re", m["id"]);
                }
            }
        }
        catch (Exception) { }
        lock (cloud)
        {
            cloud.Disconnect(this);
            cloud.ChatDisconnect(this);
        }
        tcp.Close();
    }

    JObject Handle(JObject m)
    {
        string message;
        short code;
        switch ((string)m["op"])
        {
            case "connect":
                Version = (string)m["version"];
                NickName = (string)m["nick"];
                cloud.Connect(this);
                return null;
            case "lobby": cloud.JoinLobby(this); return null;
            case "rooms": return new JObject { ["rooms"] = new JArray(cloud.RoomList(this).Select(CloudCodec.Room)) };
            case "create":
                code = cloud.CreateRoom(this, (string)m["name"], CloudCodec.Options(m["options"]), out message);
                return new JObject { ["code"] = code, ["message"] = message };
            case "join":
                code = cloud.JoinRoom(this, (string)m["name"], out message);
                return new JObject { ["code"] = code, ["message"] = message };
            case "leave": cloud.LeaveRoom(this); return null;
            case "visible": cloud.SetRoomFlags(this, (bool)m["visible"]); return null;
            case "rpc":
                cloud.Rpc(this, (int)m["view"], (string)m["method"], (object[])CloudCodec.Read(m["args"]), (PhotonTargets)(int)m["target"], (double)m["time"]);
                return null;
            case "chatConnect":
                chatUserId = (string)m["user"];
                cloud.ChatConnect(this);
                return null;
            case "chatDisconnect": cloud.ChatDisconnect(this); return null;
            case "chatFriends": cloud.ChatAddFriends(this, m["friends"].ToObject<string[]>()); return null;
            case "chatStatus": cloud.ChatSetStatus(this, (int)m["status"], CloudCodec.Read(m["message"]), (bool)m["skip"]); return null;
            case "chatPrivate": cloud.ChatSendPrivate(this, (string)m["target"], CloudCodec.Read(m["message"])); return null;
            case "chatSubscribe": return new JObject { ["results"] = new JArray(cloud.ChatSubscribe(this, m["channels"].ToObject<string[]>())) };
            default: return null;
        }
    }

    void Send(JObject m, string kind, JToken name)
    {
        m[kind] = name;
        CloudCodec.Line(writer, m);
    }

    void Event(string name, JObject m) { Send(m, "ev", name); }

    internal override void Joined(CloudRoomData room, bool created)
    {
        Event("joined", new JObject
        {
            ["name"] = room.Name, ["max"] = room.MaxPlayers, ["visible"] = room.Visible, ["props"] = CloudCodec.Write(room.Properties),
            ["master"] = room.MasterId, ["local"] = room.LocalId, ["created"] = created,
            ["players"] = new JArray(room.Players.Select(p => new JObject { ["id"] = p.Id, ["nick"] = p.NickName })),
        });
    }

    internal override void PlayerEntered(CloudPlayerData player) { Event("entered", new JObject { ["id"] = player.Id, ["nick"] = player.NickName }); }
    internal override void PlayerLeft(int actorId) { Event("left", new JObject { ["id"] = actorId }); }
    internal override void MasterSwitched(int actorId) { Event("master", new JObject { ["id"] = actorId }); }
    internal override void RoomChanged(bool visible) { Event("visible", new JObject { ["visible"] = visible }); }
    internal override void RoomListChanged() { Event("rooms", new JObject()); }

    internal override void Rpc(int senderId, int viewId, string method, object[] args, double time)
    {
        Event("rpc", new JObject { ["sender"] = senderId, ["view"] = viewId, ["method"] = method, ["args"] = CloudCodec.Write(args), ["time"] = time });
    }

    string IChatPeer.ChatUserId { get { return chatUserId; } }

    void IChatPeer.StatusUpdate(string user, int status, bool gotMessage, object message)
    {
        Event("status", new JObject { ["user"] = user, ["status"] = status, ["got"] = gotMessage, ["message"] = CloudCodec.Write(message) });
    }

    void IChatPeer.PrivateMessage(string sender, object message, string channelName)
    {
        Event("private", new JObject { ["sender"] = sender, ["message"] = CloudCodec.Write(message), ["channel"] = channelName });
    }
}

// A client's connection to the served cloud: its requests, and the cloud's events kept until the client takes them
// on its own thread.
internal sealed class CloudLink
{
    readonly TcpClient tcp = new TcpClient();
    readonly StreamWriter writer;
    readonly Queue<JObject> events = new Queue<JObject>();
    readonly Dictionary<int, JObject> replies = new Dictionary<int, JObject>();
    bool closed;
    int nextId;

    // Connects at once; throws when no cloud answers.
    internal CloudLink()
    {
        tcp.Connect(IPAddress.Loopback, PhotonCloudServer.Port);
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        new Thread(Read) { IsBackground = true, Name = "Photon cloud link" }.Start();
    }

    void Read()
    {
        try
        {
            using (var reader = new StreamReader(tcp.GetStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject m = JObject.Parse(line);
                    lock (events)
                    {
                        if (m["re"] != null) replies[(int)m["re"]] = m;
                        else events.Enqueue(m);
                        Monitor.PulseAll(events);
                    }
                }
            }
        }
        catch (Exception) { }
        lock (events) { closed = true; Monitor.PulseAll(events); }
    }

    internal void Send(string op, JObject m = null)
    {
        m = m ?? new JObject();
        m["op"] = op;
        CloudCodec.Line(writer, m);
    }

    // Sends and waits for the answer.
    internal JObject Call(string op, JObject m = null)
    {
        m = m ?? new JObject();
        int id;
        lock (events) id = ++nextId;
        m["id"] = id;
        Send(op, m);
        lock (events)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            JObject reply;
            while (!replies.TryGetValue(id, out reply))
            {
                if (closed || DateTime.UtcNow > end) throw new IOException("The Photon cloud did not answer " + op + ".");
                Monitor.Wait(events, 100);
            }
            replies.Remove(id);
            return reply;
        }
    }

    // The events that came since the last call.
    internal JObject[] TakeEvents()
    {
        lock (events)
        {
            JObject[] due = events.ToArray();
            events.Clear();
            return due;
        }
    }

    internal void Close() { tcp.Close(); }

    // Hands a PUN event to the client's peer.
    internal static void Dispatch(JObject e, CloudPeer peer)
    {
        switch ((string)e["ev"])
        {
            case "joined":
                peer.Joined(new CloudRoomData
                {
                    Name = (string)e["name"], MaxPlayers = (byte)e["max"], Visible = (bool)e["visible"], Properties = (Hashtable)CloudCodec.Read(e["props"]),
                    MasterId = (int)e["master"], LocalId = (int)e["local"],
                    Players = e["players"].Select(p => new CloudPlayerData { Id = (int)p["id"], NickName = (string)p["nick"] }).ToList(),
                }, (bool)e["created"]);
                break;
            case "entered": peer.PlayerEntered(new CloudPlayerData { Id = (int)e["id"], NickName = (string)e["nick"] }); break;
            case "left": peer.PlayerLeft((int)e["id"]); break;
            case "master": peer.MasterSwitched((int)e["id"]); break;
            case "visible": peer.RoomChanged((bool)e["visible"]); break;
            case "rooms": peer.RoomListChanged(); break;
            case "rpc": peer.Rpc((int)e["sender"], (int)e["view"], (string)e["method"], (object[])CloudCodec.Read(e["args"]), (double)e["time"]); break;
        }
    }
}

// Photon's values as JSON that keeps their types: strings, booleans and null as they are; numbers, Vector3s, arrays
// and Hashtables tagged.
internal static class CloudCodec
{
    // Writes one message a line; a closed connection drops it.
    internal static void Line(StreamWriter writer, JObject m)
    {
        try { lock (writer) writer.WriteLine(m.ToString(Formatting.None)); }
        catch (Exception) { }
    }

    internal static JToken Write(object v)
    {
        if (v == null || v is string || v is bool) return new JValue(v);
        Hashtable h = v as Hashtable;
        if (h != null) return new JObject { ["h"] = new JArray(h.Select(e => new JArray(Write(e.Key), Write(e.Value)))) };
        if (v is UnityEngine.Vector3)
        {
            var p = (UnityEngine.Vector3)v;
            return new JObject { ["v3"] = new JArray(p.x, p.y, p.z) };
        }
        Array a = v as Array;
        if (a != null) return new JObject { ["a"] = a.GetType().GetElementType().FullName, ["e"] = new JArray(a.Cast<object>().Select(Write)) };
        return new JObject { ["p"] = v.GetType().FullName, ["x"] = new JValue(v) };
    }

    internal static object Read(JToken t)
    {
        JObject o = t as JObject;
        if (o == null) return ((JValue)t).Value;
        if (o["h"] != null)
        {
            var h = new Hashtable();
            foreach (JToken e in o["h"]) h[Read(e[0])] = Read(e[1]);
            return h;
        }
        if (o["v3"] != null) return new UnityEngine.Vector3((float)o["v3"][0], (float)o["v3"][1], (float)o["v3"][2]);
        if (o["a"] != null)
        {
            Type element = Type.GetType((string)o["a"]) ?? typeof(UnityEngine.Vector3).Assembly.GetType((string)o["a"]);
            JToken[] items = o["e"].ToArray();
            Array a = Array.CreateInstance(element, items.Length);
            for (int i = 0; i < items.Length; i++) a.SetValue(Read(items[i]), i);
            return a;
        }
        return Convert.ChangeType(((JValue)o["x"]).Value, Type.GetType((string)o["p"]));
    }

    internal static JObject Room(RoomInfo r)
    {
        return new JObject { ["name"] = r.name, ["count"] = r.playerCount, ["max"] = r.maxPlayers, ["visible"] = r.isVisible, ["props"] = Write(r.customProperties) };
    }

    internal static RoomInfo Room(JToken r)
    {
        return new RoomInfo((string)r["name"], (int)r["count"], (byte)r["max"], (bool)r["visible"], (Hashtable)Read(r["props"]));
    }

    internal static JObject Options(RoomOptions options)
    {
        options = options ?? new RoomOptions();
        return new JObject
        {
            ["max"] = options.maxPlayers, ["props"] = Write(options.customRoomProperties),
            ["lobby"] = new JArray(options.customRoomPropertiesForLobby ?? new string[0]),
        };
    }

    internal static RoomOptions Options(JToken o)
    {
        return new RoomOptions { maxPlayers = (byte)o["max"], customRoomProperties = (Hashtable)Read(o["props"]), customRoomPropertiesForLobby = o["lobby"].ToObject<string[]>() };
    }
}
