// Stands in for the Photon cloud servers (PUN's master and game servers; Photon Chat's server is in
// Chat/PhotonCloudChat.cs): a plain server, not part of the PUN API, that the first game on this machine serves
// (PhotonCloudServer, one lock on the cloud around each call). Every PhotonNetwork client and ChatClient of every
// game connects to it; tests also play other players through PhotonRemotePlayer, which calls the same cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public sealed partial class PhotonCloud
{
    // Photon's operation error codes.
    internal const short GameIdAlreadyExists = 32766, GameFull = 32765, GameDoesNotExist = 32758;

    static PhotonCloud instance;

    public static PhotonCloud Instance
    {
        get { if (instance == null) instance = new PhotonCloud(); return instance; }
    }

    // A fresh, empty cloud; the game's PUN client is dropped without callbacks (tests call it between runs).
    public static void Reset()
    {
        PunClient.ResetLocal();
        instance = new PhotonCloud();
    }

    readonly List<CloudPeer> peers = new List<CloudPeer>();
    readonly List<CloudRoom> rooms = new List<CloudRoom>();

    // ---- connections and the lobby ----

    internal void Connect(CloudPeer p)
    {
        if (!peers.Contains(p)) peers.Add(p);
    }

    internal void Disconnect(CloudPeer p)
    {
        if (p.Room != null) LeaveRoom(p);
        p.Lobby = null;
        peers.Remove(p);
    }

    internal void JoinLobby(CloudPeer p) { p.Lobby = string.Empty; }

    static bool SameVersion(string a, string b) { return a == null || b == null || a == b; }

    static bool Listed(CloudRoom r) { return r.Visible && (r.MaxPlayers == 0 || r.Actors.Count < r.MaxPlayers); }

    // The lobby's list: the visible rooms that are not full, with their lobby properties only.
    internal RoomInfo[] RoomList(CloudPeer p)
    {
        return rooms.Where(r => SameVersion(r.Version, p.Version) && Listed(r))
                    .Select(r => r.ListEntry()).ToArray();
    }

    void LobbyChanged()
    {
        foreach (CloudPeer p in peers.ToArray())
            if (p.Lobby != null && p.Room == null) p.RoomListChanged();
    }

    // ---- rooms ----

    // 0 when created (the peer is told Joined at once), else an error code.
    internal short CreateRoom(CloudPeer p, string name, RoomOptions options, out string message)
    {
        message = null;
        if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
        if (rooms.Any(r => r.Name == name && SameVersion(r.Version, p.Version)))
        {
            message = "A game with the specified id already exist.";
            return GameIdAlreadyExists;
        }
        options = options ?? new RoomOptions();
        var room = new CloudRoom
        {
            Name = name,
            Version = p.Version,
            MaxPlayers = options.maxPlayers,
            Properties = Copy(options.customRoomProperties),
            LobbyKeys = (options.customRoomPropertiesForLobby ?? new string[0]).ToArray(),
        };
        rooms.Add(room);
        Enter(p, room, true);
        return 0;
    }

    internal short JoinRoom(CloudPeer p, string name, out string message)
    {
        CloudRoom room = rooms.FirstOrDefault(r => r.Name == name && SameVersion(r.Version, p.Version));
        short code = CanJoin(room, out message);
        if (code == 0) Enter(p, room, false);
        return code;
    }

    static short CanJoin(CloudRoom room, out string message)
    {
        message = null;
        if (room == null) { message = "Game does not exist"; return GameDoesNotExist; }
        if (room.MaxPlayers != 0 && room.Actors.Count >= room.MaxPlayers) { message = "Game full"; return GameFull; }
        return 0;
    }

    void Enter(CloudPeer p, CloudRoom room, bool created)
    {
        if (p.Room != null) LeaveRoom(p);
        var actor = new CloudActor { Id = room.NextActorId++, NickName = p.NickName, Peer = p };
        room.Actors.Add(actor);
        if (room.MasterId == 0) room.MasterId = actor.Id;
        p.Room = room;
        p.Actor = actor;
        p.Lobby = null;
        p.Joined(room.Snapshot(actor.Id), created);
        foreach (CloudActor other in room.Actors.ToArray())
            if (other != actor) other.Peer.PlayerEntered(actor.Data());
        LobbyChanged();
    }

    internal void LeaveRoom(CloudPeer p)
    {
        CloudRoom room = p.Room;
        CloudActor actor = p.Actor;
        if (room == null) return;
        room.Actors.Remove(actor);
        p.Room = null;
        p.Actor = null;
        if (room.Actors.Count == 0)
        {
            rooms.Remove(room);
        }
        else
        {
            bool masterLeft = room.MasterId == actor.Id;
            if (masterLeft) room.MasterId = room.Actors.Min(a => a.Id);
            foreach (CloudActor other in room.Actors.ToArray()) other.Peer.PlayerLeft(actor.Id);
            if (masterLeft)
                foreach (CloudActor other in room.Actors.ToArray()) other.Peer.MasterSwitched(room.MasterId);
        }
        LobbyChanged();
    }

    internal void SetRoomFlags(CloudPeer p, bool visible)
    {
        CloudRoom room = p.Room;
        if (room == null) return;
        room.Visible = visible;
        foreach (CloudActor a in room.Actors.ToArray()) if (a.Peer != p) a.Peer.RoomChanged(visible);
        LobbyChanged();
    }

    // Routes an RPC to the other actors the target names (the sender runs its own part itself).
    internal void Rpc(CloudPeer p, int viewId, string method, object[] args, PhotonTargets target, double time)
    {
        CloudRoom room = p.Room;
        if (room == null) return;
        int sender = p.Actor.Id;
        foreach (CloudActor a in room.Actors.ToArray())
        {
            bool to;
            switch (target)
            {
                case PhotonTargets.MasterClient: to = a.Id == room.MasterId && a.Id != sender; break;
                default: to = a.Id != sender; break;
            }
            if (to) a.Peer.Rpc(sender, viewId, method, CopyArgs(args), time);
        }
    }

    internal static Hashtable Copy(Hashtable h) { return h == null ? new Hashtable() : new Hashtable(h); }

    // Each receiver gets its own arrays and tables, as after a trip through the network.
    internal static object[] CopyArgs(object[] args)
    {
        if (args == null) return new object[0];
        var copy = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            object a = args[i];
            if (a is Hashtable) a = Copy((Hashtable)a);
            else if (a is Array) a = ((Array)a).Clone();
            copy[i] = a;
        }
        return copy;
    }
}

// What the cloud tells a connected PUN client: a game's PunClient (through its CloudConnection), or a test's PhotonRemotePlayer.
internal abstract class CloudPeer
{
    internal string Version;                         // null: meets rooms of every version
    internal string NickName = string.Empty;
    internal string Lobby;                           // null: not in a lobby
    internal CloudRoom Room;
    internal CloudActor Actor;

    internal abstract void Joined(CloudRoomData room, bool created);
    internal abstract void PlayerEntered(CloudPlayerData player);
    internal abstract void PlayerLeft(int actorId);
    internal abstract void MasterSwitched(int actorId);
    internal abstract void RoomChanged(bool visible);
    internal abstract void Rpc(int senderId, int viewId, string method, object[] args, double time);
    internal abstract void RoomListChanged();
}

internal sealed class CloudPlayerData
{
    internal int Id;
    internal string NickName;
}

internal sealed class CloudRoomData
{
    internal string Name;
    internal byte MaxPlayers;
    internal bool Visible;
    internal Hashtable Properties;
    internal int MasterId, LocalId;
    internal List<CloudPlayerData> Players;
}

internal sealed class CloudActor
{
    internal int Id;
    internal string NickName;
    internal CloudPeer Peer;

    internal CloudPlayerData Data() { return new CloudPlayerData { Id = Id, NickName = NickName }; }
}

internal sealed class CloudRoom
{
    internal string Name, Version;
    internal byte MaxPlayers;
    internal bool Visible = true;
    internal Hashtable Properties = new Hashtable();
    internal string[] LobbyKeys = new string[0];
    internal readonly List<CloudActor> Actors = new List<CloudActor>();
    internal int MasterId, NextActorId = 1;

    internal CloudRoomData Snapshot(int localId)
    {
        return new CloudRoomData
        {
            Name = Name, MaxPlayers = MaxPlayers, Visible = Visible, Properties = PhotonCloud.Copy(Properties),
            MasterId = MasterId, LocalId = localId, Players = Actors.Select(a => a.Data()).ToList(),
        };
    }

    internal RoomInfo ListEntry()
    {
        var listed = new Hashtable();
        foreach (string key in LobbyKeys)
            if (key != null && Properties.ContainsKey(key)) listed[key] = Properties[key];
        return new RoomInfo(Name, Actors.Count, MaxPlayers, Visible, listed);
    }
}
