/*
 * Relays PUN callbacks as static C# events. PUN calls methods such as OnJoinedRoom or
 * OnPhotonPlayerConnected by name on this Photon.MonoBehaviour, and each one raises a matching
 * event through a null-checked Raise method. ConnectToPhotonNetwork starts the chain, after which
 * PUN reports the master connection, lobby join and room list updates through these callbacks.
 * Joining a room also makes this object the active INetworkManager on MultiPlayerManager and
 * installs a PhotonNetworkConnection, so match messages go over Photon from then on.
 */
using UnityEngine;
using Photon;

public class PhotonNetworkManager : Photon.MonoBehaviour , INetworkManager
{

    /// <summary>
    /// Set in Awake; the last instance to wake wins.
    /// </summary>
    public static PhotonNetworkManager Instance = null;

    public delegate void OnLeftLobbyDelegate();
    public static event OnLeftLobbyDelegate onLeftLobby;

    public delegate void OnReceivedRoomListUpdatePhoton();
    public static event OnReceivedRoomListUpdatePhoton onReceivedRoomListUpdatePhoton;

    public delegate void  OnPhotonPlayerConnectedToRoom(PhotonPlayer player);
    public static event  OnPhotonPlayerConnectedToRoom onPhotonPlayerConnected;

    public delegate void OnPhotonPlayerDisconnectedFromRoom(PhotonPlayer player);
    public static event OnPhotonPlayerDisconnectedFromRoom onPhotonPlayerDisconnected;

    public delegate void OnLeftRoomFromPhoton();
    public static event OnLeftRoomFromPhoton onLeftRoomFromPhoton;

    public delegate void OnMasterClientSwitchedOnPhoton(PhotonPlayer player);
    public static event OnMasterClientSwitchedOnPhoton onMasterClientSwitched;

    public delegate void OnJoinedRoomDone();
    public static event OnJoinedRoomDone onJoinedRoom;

    public delegate void OnDisconnectedFromPhotonNetwork();
    public static event OnDisconnectedFromPhotonNetwork onDisconnectedFromPhoton;

    public delegate void OnMaxCCULimitReached();
    public static event OnMaxCCULimitReached onMaxCCULimitReached;

    public delegate void OnJoinRoomFailed();
    public static event OnJoinRoomFailed onPhotonJoinRoomFailed;

    public delegate void OnCreateRoomFailed();
    public static event OnCreateRoomFailed onPhotonCreateRoomFailed;

    public delegate void OnPhotonCreatedRoom();
    public static event OnPhotonCreatedRoom onCreatedRoom;

    public delegate void OnFailedToConnectToPhotonNetwork();
    public static event OnFailedToConnectToPhotonNetwork onFailedToConnectToPhoton;

    public delegate void OnConnectedToPhotonNetwork();
    public static event OnConnectedToPhotonNetwork onConnectedToPhotonNetwork;

    public delegate void OnJoinLobbySuccess();
    public static event OnJoinLobbySuccess onJoinLobySuccess;

    public delegate void OnConnectedToMasterSuccess();
    public static event OnConnectedToMasterSuccess onConnectedToMaster;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    #region PublicMethods

    public string GetLocalPlayerID()
    {
        // Returns the Photon actor number as text, e.g. player ID 2 gives "2"; the Socket.IO
        // manager instead returns an id string given by its server.
        return PhotonNetwork.player.ID.ToString();
    }

    public void OnWinMessageOkay()
    {
        // Leaving the room makes PUN call OnLeftRoom, which raises onLeftRoomFromPhoton.
        PhotonNetwork.LeaveRoom();
    }

    #endregion

    #region PrivateMethods

    public void ConnectToPhotonNetwork()
    {
        // runInBackground keeps Unity updating while the window is unfocused, so the Photon
        // connection keeps being serviced. autoJoinLobby makes PUN join the default lobby after
        // reaching the master server, which leads to OnJoinedLobby and room list updates.
        Application.runInBackground = true;
        PhotonNetwork.autoJoinLobby = true;
        // The string is the PUN game version, and clients are matched only with others using the
        // same version; the other connection settings come from PUN's settings asset.
        PhotonNetwork.ConnectUsingSettings("0.9");
    }

    void OnTryAgain()
    {
        // Reloads the scene at build index 0 through the legacy LoadLevel call.
        UnityEngine.Application.LoadLevel(0);
    }

    #endregion



    #region Unity Callbacks

    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
        // In a Photon room the match messages go through this manager's RPCs.
        MultiPlayerManager.Instance.networkManager = this;
        // Outgoing match messages now go through MultiPlayerManager's photonView, and the handlers
        // they reach are the [PunRPC] methods of PhotonNetworkRPC. Both fields are set before
        // onJoinedRoom is raised, so subscribers find the Photon connection already in place.
        MultiPlayerManager.Instance.networkConnection = new PhotonNetworkConnection(MultiPlayerManager.Instance.photonView);
        RaiseOnJoinedRoom();
    }

    public void OnPhotonCreateRoomFailed()
    {
        RaiseOnPhotonCreateRoomFailed();
    }

    public void OnPhotonJoinRoomFailed()
    {
        RaiseOnPhotonJoinRoomFailed();
    }

    public void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
        // A failed random join raises the same event as a failed named join, so subscribers cannot
        // tell the two apart.
        RaiseOnPhotonJoinRoomFailed();
    }

    public void OnCreatedRoom()
    {
        RaiseOnCreatedRoom();
        Debug.Log("OnCreatedRoom");
    }

    public void OnDisconnectedFromPhoton()
    {
        RaiseOnDisconnectedFromPhoton();
        Debug.Log("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        RaiseOnFailedToConnectToPhoton();
        // parameters is only logged; subscribers receive no cause.
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
    }

    public void OnConnectedToPhoton()
    {
        RaiseOnConnectedToPhotonNetwork();
    }

    public void OnConnectedToMaster()
    {
        Debug.Log("Connected To Master");
        RaiseOnConnectedToMaster();
    }

    public void OnJoinedLobby()
    {
        Debug.Log("Connected To Lobby");
        RaiseOnJoinLobbySuccess();
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        // Passes on the new master client, which is the target that SendMyDetail uses.
        RaiseOnMasterClientSwitched(player);
    }

    public void OnLeftRoom()
    {
        RaiseOnLeftRoomFromPhoton();
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        RaiseOnPhotonPlayerConnectedToRoom(player);
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        RaiseOnPhotonPlayerDisconnectedFromRoom(player);
    }

    public void OnReceivedRoomListUpdate()
    {
        RaiseOnReceivedRoomListUpdatePhoton();
    }

    public void OnLeftLobby()
    {
        Debug.Log("Left lobbyyyy");
        RaiseOnLeftLobby();
    }

    public void DisconnectingFromMasterserver()
    {
        Debug.Log("disconnecting from master...");
    }

    #endregion

    #region RaiseEvents

    /// <summary>
    /// The events are static, so a subscriber stays attached across scene reloads until it
    /// unsubscribes, and the null check makes raising with no subscribers a no-op.
    /// </summary>
    public static void RaiseOnLeftLobby()
    {
        if (onLeftLobby != null) onLeftLobby();
    }

    public static void RaiseOnReceivedRoomListUpdatePhoton()
    {
        if (onReceivedRoomListUpdatePhoton != null) onReceivedRoomListUpdatePhoton();
    }

    public static void RaiseOnPhotonPlayerConnectedToRoom(PhotonPlayer player)
    {
        if (onPhotonPlayerConnected != null) onPhotonPlayerConnected(player);
    }

    public static void RaiseOnPhotonPlayerDisconnectedFromRoom(PhotonPlayer player)
    {
        if (onPhotonPlayerDisconnected != null) onPhotonPlayerDisconnected(player);
    }

    public static void RaiseOnLeftRoomFromPhoton()
    {
        if (onLeftRoomFromPhoton != null) onLeftRoomFromPhoton();
    }

    public static void RaiseOnMasterClientSwitched(PhotonPlayer player)
    {
        if (onMasterClientSwitched != null) onMasterClientSwitched(player);
    }

    public static void RaiseOnJoinedRoom()
    {
        if (onJoinedRoom != null) onJoinedRoom();
    }

    public static void RaiseOnDisconnectedFromPhoton()
    {
        if (onDisconnectedFromPhoton != null) onDisconnectedFromPhoton();
    }

    public static void RaiseOnMaxCCULimitReached()
    {
        if (onMaxCCULimitReached != null) onMaxCCULimitReached();
    }

    public static void RaiseOnPhotonJoinRoomFailed()
    {
        if (onPhotonJoinRoomFailed != null) onPhotonJoinRoomFailed();
    }

    public static void RaiseOnPhotonCreateRoomFailed()
    {
        if (onPhotonCreateRoomFailed != null) onPhotonCreateRoomFailed();
    }

    public static void RaiseOnCreatedRoom()
    {
        if (onCreatedRoom != null) onCreatedRoom();
    }

    public static void RaiseOnFailedToConnectToPhoton()
    {
        if (onFailedToConnectToPhoton != null) onFailedToConnectToPhoton();
    }

    public static void RaiseOnConnectedToPhotonNetwork()
    {
        if (onConnectedToPhotonNetwork != null) onConnectedToPhotonNetwork();
    }

    public static void RaiseOnJoinLobbySuccess()
    {
        if (onJoinLobySuccess != null) onJoinLobySuccess();
    }

    public static void RaiseOnConnectedToMaster()
    {
        if (onConnectedToMaster != null) onConnectedToMaster();
    }

    #endregion

}
