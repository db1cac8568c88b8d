// Part of the Photon cloud stand-in (not of PUN): another player of the PhotonCloud that this process serves, played
// by a test through the cloud's own calls. Its operations take effect at once; what the cloud sends it is recorded.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class PhotonRemotePlayer
{
    // An RPC that reached this player.
    public sealed class ReceivedRpc
    {
        public int SenderID;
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
        lock (cloud) cloud.Connect(peer);
    }

    public string NickName { get { return peer.NickName; } }
    public int ID { get { return peer.Actor == null ? -1 : peer.Actor.Id; } }

    // The RPCs received, in order.
    public readonly List<ReceivedRpc> ReceivedRpcs = new List<ReceivedRpc>();

    // Called as each RPC arrives (inside the sender's call, on the cloud's thread), so a test can answer it.
    public event Action<ReceivedRpc> RpcReceived;

    // Each returns the Photon error code: 0 on success.
    public short CreateRoom(string roomName, RoomOptions options)
    {
        string message;
        lock (cloud) return cloud.CreateRoom(peer, roomName, options, out message);
    }

    public short JoinRoom(string roomName)
    {
        string message;
        lock (cloud) return cloud.JoinRoom(peer, roomName, out message);
    }

    public void Disconnect() { lock (cloud) cloud.Disconnect(peer); }

    // Sends an RPC through the room to the view with viewID on the other clients, as PhotonView.RPC does.
    public void RPC(int viewID, string methodName, PhotonTargets target, params object[] args)
    {
        if (peer.Room == null) throw new InvalidOperationException("RPCs can only be sent in a room.");
        lock (cloud) cloud.Rpc(peer, viewID, methodName, args ?? new object[0], target, UnityEngine.Time.realtimeSinceStartup);
    }

    sealed class Peer : CloudPeer
    {
        readonly PhotonRemotePlayer owner;
        internal Peer(PhotonRemotePlayer owner) { this.owner = owner; }

        internal override void Joined(CloudRoomData room, bool created) { }
        internal override void PlayerEntered(CloudPlayerData player) { }
        internal override void PlayerLeft(int actorId) { }
        internal override void MasterSwitched(int actorId) { }
        internal override void RoomChanged(bool visible) { }
        internal override void RoomListChanged() { }

        internal override void Rpc(int senderId, int viewId, string method, object[] args, double time)
        {
            var rpc = new ReceivedRpc { SenderID = senderId, Method = method, Args = args };
            owner.ReceivedRpcs.Add(rpc);
            if (owner.RpcReceived != null) owner.RpcReceived(rpc);
        }
    }
}
