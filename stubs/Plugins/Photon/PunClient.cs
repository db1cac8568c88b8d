// Stands in for PUN's client inside PhotonNetwork: the local client's state over the PhotonCloud that the first
// game on this machine serves (a CloudLink to PhotonCloudServer), and the callbacks PUN sends to every script,
// queued and delivered on the next frame by a hidden PhotonDriver object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Simulation;

/// <summary>
/// Local holds one client's state machine, driven from the game thread by PhotonNetwork and by a
/// hidden PhotonDriver whose Update calls Flush. Flush first dispatches the cloud's events to the
/// overrides here, which only queue work through Later, and then runs everything queued so far, so
/// an event's callback fires in the same frame it is taken. Each queued action carries the session
/// number, and Disconnect raises it so that actions of the ended session are skipped. Received RPCs
/// are matched by reflection to [PunRPC] methods whose parameter types fit, with PhotonMessageInfo
/// appended when a method declares it last.
/// </summary>
internal sealed class PunClient : CloudPeer
{
    internal static PunClient Local = new PunClient();

    internal enum State { Disconnected, Connecting, OnMaster, InLobby, Joining, Joined, Leaving }

    internal State state = State.Disconnected;
    internal bool autoJoinLobby = true;
    internal readonly PhotonPlayer player = new PhotonPlayer(-1, string.Empty);
    internal Room room;
    internal RoomInfo[] roomList = new RoomInfo[0];

    CloudLink cloud;
    readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
    int masterId;
    bool roomListPending;

    // Callbacks wait here for the next frame; a disconnect drops those of the session it ends.
    readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
    int session;
    PhotonDriver driver;

    internal bool Connected { get { return state != State.Disconnected && state != State.Connecting; } }
    internal bool Ready { get { return state == State.OnMaster || state == State.InLobby || state == State.Joined; } }
    internal bool InRoom { get { return state == State.Joined; } }

    internal ServerConnection Server
    {
        get
        {
            if (state == State.Joining || state == State.Joined || state == State.Leaving) return ServerConnection.GameServer;
            return state == State.Connecting ? ServerConnection.NameServer : ServerConnection.MasterServer;
        }
    }

    internal static void ResetLocal()
    {
        PunClient old = Local;
        if (old.cloud != null) old.cloud.Close();
        if (old.driver != null) UnityEngine.Object.Destroy(old.driver.gameObject);
        Local = new PunClient();
    }

    // ---- the frame queue ----

    void Later(Action action)
    {
        EnsureDriver();
        queue.Add(new KeyValuePair<int, Action>(session, action));
    }

    void EnsureDriver()
    {
        if (driver != null && Engine.AllObjects().Contains(driver.gameObject)) return;
        var go = new GameObject("PhotonDriver");
        go.hideFlags = HideFlags.HideInHierarchy;
        UnityEngine.Object.DontDestroyOnLoad(go);
        driver = go.AddComponent<PhotonDriver>();
    }

    // Takes what the cloud sent, then runs what was queued before this frame.
    internal void Flush()
    {
        if (cloud != null) foreach (var e in cloud.TakeEvents()) CloudLink.Dispatch(e, this);
        if (queue.Count == 0) return;
        KeyValuePair<int, Action>[] due = queue.ToArray();
        queue.Clear();
        foreach (KeyValuePair<int, Action> item in due)
        {
            if (item.Key != session) continue;
            try { item.Value(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    static void Send(string message, object value = null) { Engine.Broadcast(message, value); }

    // ---- connecting ----

    internal bool Connect(string gameVersion)
    {
        if (state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() ignored: the client is already connected or connecting (" + state + ").");
            return false;
        }
        Version = gameVersion ?? string.Empty;
        NickName = player.NickName;
        state = State.Connecting;
        Later(() =>
        {
            try { cloud = new CloudLink(); }
            catch (System.Net.Sockets.SocketException)
            {
                state = State.Disconnected;
                Send("OnFailedToConnectToPhoton", "ExceptionOnConnect");
                return;
            }
            cloud.Send("connect", new JObject { ["version"] = Version, ["nick"] = NickName });
            state = State.OnMaster;
            Send("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    // On the master server: into the default lobby when autoJoinLobby, else OnConnectedToMaster.
    void ArriveOnMaster()
    {
        if (autoJoinLobby)
        {
            state = State.InLobby;
            cloud.Send("lobby");
            Send("OnJoinedLobby");
            roomList = RoomList();
            Send("OnReceivedRoomListUpdate");
        }
        else
        {
            state = State.OnMaster;
            Send("OnConnectedToMaster");
        }
    }

    internal void Disconnect()
    {
        if (state == State.Disconnected) return;
        bool wasInRoom = state == State.Joined || state == State.Joining || state == State.Leaving;
        if (cloud != null) cloud.Close();
        cloud = null;
        session++;
        roomListPending = false;
        state = State.Disconnected;
        ClearRoom();
        roomList = new RoomInfo[0];
        Later(() =>
        {
            if (wasInRoom) Send("OnLeftRoom");
            Send("OnDisconnectedFromPhoton");
        });
    }

    // ---- rooms ----

    bool CanEnterRoom(string operation)
    {
        if (state == State.OnMaster || state == State.InLobby) return true;
        Debug.LogError(operation + " failed: the client is not on the master server or not ready (" + state + "). Wait for OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    internal bool CreateRoom(string roomName, RoomOptions options)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        State before = state;
        state = State.Joining;
        // PUN's CreateRoom only queues the operation and returns, but this blocks the calling
        // thread on the cloud's reply for up to ten seconds and throws IOException when none
        // comes; success still waits for the joined event.
        var answer = cloud.Call("create", new JObject { ["name"] = roomName, ["options"] = CloudCodec.Options(options) });
        short code = (short)answer["code"];
        string message = (string)answer["message"];
        if (code != 0) Later(() => { state = before; Send("OnPhotonCreateRoomFailed", new object[] { code, message }); });
        return true;
    }

    internal bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom")) return false;
        State before = state;
        state = State.Joining;
        // This blocks on the cloud's reply in the same way as CreateRoom, unlike PUN.
        var answer = cloud.Call("join", new JObject { ["name"] = roomName });
        short code = (short)answer["code"];
        string message = (string)answer["message"];
        if (code != 0) Later(() => { state = before; Send("OnPhotonJoinRoomFailed", new object[] { code, message }); });
        return true;
    }

    internal bool LeaveRoom()
    {
        if (state != State.Joined && state != State.Joining)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room (" + state + ").");
            return false;
        }
        cloud.Send("leave");
        state = State.Leaving;
        Later(() =>
        {
            ClearRoom();
            Send("OnLeftRoom");
            ArriveOnMaster();
        });
        return true;
    }

    void ClearRoom()
    {
        room = null;
        players.Clear();
        masterId = 0;
        player.ID = -1;
    }

    internal override void Joined(CloudRoomData data, bool created)
    {
        Later(() =>
        {
            state = State.Joined;
            room = new Room(data.Name, data.MaxPlayers, data.Visible, data.Properties);
            players.Clear();
            player.ID = data.LocalId;
            foreach (CloudPlayerData p in data.Players)
            {
                if (p.Id == data.LocalId) players[p.Id] = player;
                else players[p.Id] = Remote(p);
            }
            masterId = data.MasterId;
            if (created) Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
    }

    static PhotonPlayer Remote(CloudPlayerData p)
    {
        return new PhotonPlayer(p.Id, p.NickName);
    }

    internal override void PlayerEntered(CloudPlayerData data)
    {
        Later(() =>
        {
            PhotonPlayer p = Remote(data);
            players[p.ID] = p;
            Send("OnPhotonPlayerConnected", p);
        });
    }

    internal override void PlayerLeft(int actorId)
    {
        Later(() =>
        {
            PhotonPlayer p;
            if (!players.TryGetValue(actorId, out p)) p = new PhotonPlayer(actorId, string.Empty);
            players.Remove(actorId);
            Send("OnPhotonPlayerDisconnected", p);
        });
    }

    internal override void MasterSwitched(int actorId)
    {
        Later(() =>
        {
            masterId = actorId;
            Send("OnMasterClientSwitched", MasterClient);
        });
    }

    internal override void RoomChanged(bool visible)
    {
        Later(() =>
        {
            if (room == null) return;
            room.isVisible = visible;
        });
    }

    internal override void RoomListChanged()
    {
        if (roomListPending) return;
        roomListPending = true;
        Later(() =>
        {
            roomListPending = false;
            if (state != State.InLobby) return;
            roomList = RoomList();
            Send("OnReceivedRoomListUpdate");
        });
    }

    /// <summary>
    /// PUN receives the lobby's room list as updates pushed by the master server, but here each
    /// refresh is a blocking request to the cloud.
    /// </summary>
    RoomInfo[] RoomList() { return cloud.Call("rooms")["rooms"].Select(CloudCodec.Room).ToArray(); }

    // ---- what the API objects ask ----

    internal bool IsMaster(int actorId) { return state == State.Joined && actorId > 0 && actorId == masterId; }

    internal PhotonPlayer MasterClient
    {
        get { PhotonPlayer p; return state == State.Joined && players.TryGetValue(masterId, out p) ? p : null; }
    }

    internal PhotonPlayer[] PlayerList(bool othersOnly)
    {
        if (state != State.Joined) return othersOnly ? new PhotonPlayer[0] : new[] { player };
        return players.Values.Where(p => !othersOnly || p != player).ToArray();
    }

    internal void RoomFlagsChanged(Room r)
    {
        if (r == room && state == State.Joined) cloud.Send("visible", new JObject { ["visible"] = r.isVisible });
    }

    // ---- RPCs ----

    internal void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        if (state != State.Joined)
        {
            Debug.LogWarning("RPC \"" + method + "\" not sent: RPCs can only be sent in a room.");
            return;
        }
        // PUN stamps an RPC with Photon's server time, but this uses the sending process's
        // realtimeSinceStartup, so timestamps from different games do not share a clock.
        double time = Time.realtimeSinceStartup;
        cloud.Send("rpc", new JObject { ["view"] = view.viewID, ["method"] = method, ["args"] = CloudCodec.Write(args ?? new object[0]), ["target"] = (int)target, ["time"] = time });
        bool runHere = target == PhotonTargets.All
                       || (target == PhotonTargets.MasterClient && IsMaster(player.ID));
        if (runHere) Execute(player.ID, view.viewID, method, PhotonCloud.CopyArgs(args), time);
    }

    internal override void Rpc(int senderId, int viewId, string method, object[] args, double time)
    {
        Later(() => Execute(senderId, viewId, method, args, time));
    }

    void Execute(int senderId, int viewId, string method, object[] args, double time)
    {
        PhotonView view = FindView(viewId);
        if (view == null)
        {
            Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewId + " but there is no PhotonView with that ID.");
            return;
        }
        PhotonPlayer sender;
        if (!players.TryGetValue(senderId, out sender)) sender = new PhotonPlayer(senderId, string.Empty);
        var info = new PhotonMessageInfo(sender, time);
        int found = 0;
        foreach (UnityEngine.MonoBehaviour script in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in RpcMethods(script.GetType(), method))
            {
                object[] callArgs = Arguments(m, args, info);
                if (callArgs == null) continue;
                found++;
                try
                {
                    IEnumerator routine = m.Invoke(script, callArgs) as IEnumerator;
                    if (routine != null) script.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                break;
            }
        }
        if (found == 0)
            Debug.LogError("PhotonView with ID " + viewId + " has no [PunRPC] method \"" + method + "\" that takes " + args.Length + " argument(s).");
    }

    static PhotonView FindView(int viewId)
    {
        foreach (GameObject go in Engine.LiveObjects())
            foreach (PhotonView v in go.GetComponents<PhotonView>())
                if (v.viewID == viewId) return v;
        return null;
    }

    static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> rpcCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

    // The [PunRPC] methods of that name, at any access level, from the script's class down to MonoBehaviour.
    static MethodInfo[] RpcMethods(Type type, string name)
    {
        var key = new KeyValuePair<Type, string>(type, name);
        MethodInfo[] found;
        if (rpcCache.TryGetValue(key, out found)) return found;
        var list = new List<MethodInfo>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(flags))
                if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) list.Add(m);
        found = list.ToArray();
        rpcCache[key] = found;
        return found;
    }

    // The arguments for m (PhotonMessageInfo appended when m declares it last), or null when they do not fit.
    static object[] Arguments(MethodInfo m, object[] args, PhotonMessageInfo info)
    {
        ParameterInfo[] ps = m.GetParameters();
        bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != args.Length && !withInfo) return null;
        for (int i = 0; i < args.Length; i++)
        {
            Type want = ps[i].ParameterType;
            if (args[i] == null ? want.IsValueType : !want.IsInstanceOfType(args[i])) return null;
        }
        if (!withInfo) return args;
        object[] all = new object[ps.Length];
        Array.Copy(args, all, args.Length);
        all[args.Length] = info;
        return all;
    }
}

// Hidden, kept across scene loads: delivers the PUN client's queued callbacks and RPCs each frame.
internal sealed class PhotonDriver : UnityEngine.MonoBehaviour
{
    void Update() { PunClient.Local.Flush(); }
}
