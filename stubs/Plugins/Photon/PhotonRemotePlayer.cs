// Part of the Photon cloud stand-in (not of PUN): another player of the in-process PhotonCloud, played by a test
// through the cloud's own calls. Its operations take effect at once; what the cloud sends it is recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public sealed class PhotonRemotePlayer
{
    // An RPC that reached this player.
    public sealed class ReceivedRpc
    {
        public int SenderID;
        public int ViewID;
        public string Method;
        public object[] Args;
        public override string ToString() { return Method + "(" + string.Join(", ", Args.Select(a => a == null ? "null" : a.ToString())) + ") from #" + SenderID; }
    }

    readonly Peer peer;
    readonly PhotonCloud cloud;

    // Connects to PhotonCloud.Instance. gameVersion null meets rooms of every version.
    public PhotonRemotePlayer(string nickName, string gameVersion = null)
    {
        cloud = PhotonCloud.Instance;
        peer = new Peer(this) { NickName = nickName ?? string.Empty, Version = gameVersion };
        if (!cloud.Connect(peer)) throw new InvalidOperationException("The Photon cloud is not reachable.");
    }

    public string NickName { get { return peer.NickName; } }
    public int ID { get { return peer.Actor == null ? -1 : peer.Actor.Id; } }
    public string RoomName { get { return peer.Room == null ? null : peer.Room.Name; } }
    public bool InRoom { get { return peer.Room != null; } }
    public bool IsMasterClient { get { return peer.Room != null && peer.Room.MasterId == ID; } }
    public int MasterClientID { get { return peer.Room == null ? -1 : peer.Room.MasterId; } }
    public int[] PlayerIDs { get { return peer.Room == null ? new int[0] : peer.Room.Actors.Select(a => a.Id).ToArray(); } }

    // Everything received, in order: RPCs here, and the events as text ("PlayerEntered 2", "PlayerLeft 1",
    // "MasterSwitched 2", "RoomChanged {...}", "PlayerChanged 2 {...}") in Events.
    public readonly List<ReceivedRpc> ReceivedRpcs = new List<ReceivedRpc>();
    public readonly List<string> Events = new List<string>();

    // Called as each RPC arrives (inside the sender's call), so a test can answer it.
    public event Action<ReceivedRpc> RpcReceived;

    public RoomInfo[] GetRoomList() { return cloud.RoomList(peer, TypedLobby.Default.name); }

    // Each returns the Photon error code: 0 on success.
    public short CreateRoom(string roomName, RoomOptions options)
    {
        string message;
        return cloud.CreateRoom(peer, roomName, options, TypedLobby.Default, out message);
    }

    public short JoinRoom(string roomName)
    {
        string message;
        return cloud.JoinRoom(peer, roomName, out message);
    }

    public short JoinRandomRoom(Hashtable expectedProperties = null, byte expectedMaxPlayers = 0)
    {
        string message;
        return cloud.JoinRandomRoom(peer, expectedProperties, expectedMaxPlayers, out message);
    }

    public void LeaveRoom() { cloud.LeaveRoom(peer); }

    public void Disconnect() { cloud.Disconnect(peer); }

    // Sends an RPC through the room to the view with viewID on the other clients, as PhotonView.RPC does.
    public void RPC(int viewID, string methodName, PhotonTargets target, params object[] args)
    {
        if (peer.Room == null) throw new InvalidOperationException("RPCs can only be sent in a room.");
        cloud.Rpc(peer, viewID, methodName, args ?? new object[0], target, UnityEngine.Time.realtimeSinceStartup);
    }

    public void SetRoomProperties(Hashtable properties) { cloud.SetRoomProperties(peer, PhotonCloud.Copy(properties)); }

    public void SetRoomOpenAndVisible(bool open, bool visible) { cloud.SetRoomFlags(peer, open, visible); }

    // This player's own properties; before joining they are brought into the next room.
    public void SetProperties(Hashtable properties)
    {
        peer.Properties.Merge(properties);
        if (peer.Actor != null) cloud.SetPlayerProperties(peer, peer.Actor.Id, PhotonCloud.Copy(properties));
    }

    sealed class Peer : CloudPeer
    {
        readonly PhotonRemotePlayer owner;
        internal Peer(PhotonRemotePlayer owner) { this.owner = owner; }

        static string Show(Hashtable h) { return h == null ? "{}" : h.ToString(); }

        internal override void Joined(CloudRoomData room, bool created) { owner.Events.Add((created ? "CreatedRoom " : "JoinedRoom ") + room.Name); }
        internal override void PlayerEntered(CloudPlayerData player) { owner.Events.Add("PlayerEntered " + player.Id); }
        internal override void PlayerLeft(int actorId) { owner.Events.Add("PlayerLeft " + actorId); }
        internal override void MasterSwitched(int actorId) { owner.Events.Add("MasterSwitched " + actorId); }
        internal override void RoomChanged(Hashtable changed, bool open, bool visible)
        {
            owner.Events.Add("RoomChanged " + Show(changed) + (open ? " open" : " closed") + (visible ? " visible" : " hidden"));
        }
        internal override void PlayerChanged(int actorId, string nickName, Hashtable changed) { owner.Events.Add("PlayerChanged " + actorId + " " + Show(changed)); }
        internal override void RoomListChanged() { }

        internal override void Rpc(int senderId, int viewId, string method, object[] args, double time)
        {
            var rpc = new ReceivedRpc { SenderID = senderId, ViewID = viewId, Method = method, Args = args };
            owner.ReceivedRpcs.Add(rpc);
            if (owner.RpcReceived != null) owner.RpcReceived(rpc);
        }
    }
}
