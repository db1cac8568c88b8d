// Stands in for PUN's PhotonNetwork (the static client API) and the little of NetworkingPeer and ServerConnection
// the game reads; the work is done by PunClient over the served PhotonCloud.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum ServerConnection { MasterServer, GameServer, NameServer }

public class NetworkingPeer
{
    internal NetworkingPeer() { }

    public string ServerAddress { get { return "127.0.0.1:" + PhotonCloudServer.Port; } }
    public ServerConnection server { get { return PunClient.Local.Server; } }
}

public static class PhotonNetwork
{
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    // Join the default lobby after connecting (OnJoinedLobby) rather than stay on the master (OnConnectedToMaster).
    public static bool autoJoinLobby
    {
        get { return PunClient.Local.autoJoinLobby; }
        set { PunClient.Local.autoJoinLobby = value; }
    }

    public static bool connected { get { return PunClient.Local.Connected; } }
    public static bool connectedAndReady { get { return PunClient.Local.Ready; } }
    public static bool inRoom { get { return PunClient.Local.InRoom; } }

    public static Room room { get { return PunClient.Local.InRoom ? PunClient.Local.room : null; } }

    public static PhotonPlayer player { get { return PunClient.Local.player; } }
    public static bool isMasterClient { get { return PunClient.Local.IsMaster(PunClient.Local.player.ID); } }
    public static PhotonPlayer[] playerList { get { return PunClient.Local.PlayerList(false); } }

    // Connects to the cloud; clients only meet others that connected with the same gameVersion.
    public static bool ConnectUsingSettings(string gameVersion) { return PunClient.Local.Connect(gameVersion); }

    public static void Disconnect() { PunClient.Local.Disconnect(); }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return PunClient.Local.CreateRoom(roomName, roomOptions); }

    public static bool JoinRoom(string roomName) { return PunClient.Local.JoinRoom(roomName); }

    public static bool LeaveRoom() { return PunClient.Local.LeaveRoom(); }

    // The rooms of the lobby as last received (open, visible and not full ones).
    public static RoomInfo[] GetRoomList() { return (RoomInfo[])PunClient.Local.roomList.Clone(); }

    public static int GetPing() { return 0; }
}
