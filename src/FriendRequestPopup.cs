/*
 * Shows an incoming play request between friends and carries out the player's answer. ShowPopup
 * stores the request, and NotNow or YesNow read it later to send a reply through ChatApiManager.
 * Accepting a LETS_CHALLENGE sends back YES_NOW_CHALLENGE and creates a Photon room named after
 * the local user id. The side that gets YES_NOW_CHALLENGE and accepts joins the room named by the
 * request's senderID. Photon callbacks are subscribed only while the popup is enabled, and they
 * move the UI from the loader to the joining view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class FriendRequestPopup : BaseView
{
    public FriendRequestConfig requestConfig;
    public Text message_Text, roomTitle_Text;
    /// <summary>
    /// Each subscription here is paired with a removal in OnDisable, so re-enabling the popup does
    /// not add the same handler twice.
    /// </summary>
    void OnEnable()
    {
        PhotonNetworkManager.onCreatedRoom += PhotonNetworkManager_onCreatedRoom;
        PhotonNetworkManager.onJoinedRoom += PhotonNetworkManager_onJoinedRoom;
        PhotonNetworkManager.onPhotonJoinRoomFailed += PhotonNetworkManager_onPhotonJoinRoomFailed;
    }

    void OnDisable()
    {
        PhotonNetworkManager.onCreatedRoom -= PhotonNetworkManager_onCreatedRoom;
        PhotonNetworkManager.onJoinedRoom -= PhotonNetworkManager_onJoinedRoom;
        PhotonNetworkManager.onPhotonJoinRoomFailed -= PhotonNetworkManager_onPhotonJoinRoomFailed;
    }
    public void ShowPopup(FriendRequestConfig requestConfig)
    {
        // The stored config is what NotNow and YesNow read when the player answers.
        this.requestConfig = requestConfig;
        message_Text.text = requestConfig.message;
        // For example, roomId "5" is shown as "ROOM5".
        roomTitle_Text.text = "ROOM" + requestConfig.roomId;
        gameObject.SetActive(true);

        // NotNow sends UNABLETO_PLAY when the player declines after a YES_NOW_CHALLENGE, so the
        // receiver here leaves the room it joined or created.
        if (requestConfig.requestType == FriendRequestType.UNABLETO_PLAY)
        {
            PhotonNetwork.LeaveRoom();
            Debug.Log("Unable To Play");
            MainUIManager.instance.messageView.ShowView("Loacho : "+ requestConfig.message);
        }
    }
    #region photonCallBacks
    private void PhotonNetworkManager_onCreatedRoom()
    {
    }
    private void PhotonNetworkManager_onJoinedRoom()
    {
        MainUIManager.instance.loaderView.HideView();
        HideView();
        MainUIManager.instance.onlineGameJoiningView.ShowView();
        // Only the non-master client runs this block. It resets the player dictionary, then adds
        // and sends its own entry keyed by its Photon player ID, with the saved profile name or
        // "Guest".
        if (!PhotonNetwork.isMasterClient)
        {
            MultiPlayerManager.Instance.networkPlayers = new System.Collections.Generic.Dictionary<string, NetworkPlayerConfig>();
            MultiPlayerManager.Instance.networkPlayers.Add(PhotonNetwork.player.ID.ToString(), new NetworkPlayerConfig { vieID = PhotonNetwork.player.ID + string.Empty, playerName = PlayerPrefs.GetString("ProfileName", "Guest") });
            MultiPlayerManager.Instance.SendMyNetworkNames(new NetworkPlayerConfig { vieID = PhotonNetwork.player.ID + string.Empty, playerName = PlayerPrefs.GetString("ProfileName", "Guest") });
        }
    }
    private void PhotonNetworkManager_onPhotonJoinRoomFailed()
    {
        MainUIManager.instance.loaderView.HideView();
        MainUIManager.instance.messageView.ShowView("Soory ! Joining Room Failed. \n No Room Found .Try after some time.");
    }
    /// <summary>
    /// Reads MultiPlayerManager.selectedRoom, so YesNow sets it before calling. The success or
    /// failure of the create arrives through the callbacks above.
    /// </summary>
    private void HotsGame(string id)
    {
        MultiPlayerManager.Instance.SetNetwork(false);
        MainUIManager.instance.loaderView.ShowView("Creating room...");

        // Rooms are capped at two players, and betID is listed for the lobby so it is visible
        // without joining.
        RoomOptions options = new RoomOptions { maxPlayers = 2, customRoomPropertiesForLobby = new string[] { "betID" }, customRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "betID", MultiPlayerManager.selectedRoom } } };
        PhotonNetwork.CreateRoom(id, options, TypedLobby.Default);
    }
    /// <summary>
    /// The loader shown here is hidden by onJoinedRoom or onPhotonJoinRoomFailed.
    /// </summary>
    private void JoinRoom(string id)
    {
        MultiPlayerManager.Instance.SetNetwork(false);
        MainUIManager.instance.loaderView.ShowView("Joining room...");
        PhotonNetwork.JoinRoom(id);
    }
    #endregion
    public void NotNow()
    {
        // Only LETS_CHALLENGE and YES_NOW_CHALLENGE send a reply. Any other type just closes the
        // popup.
        if (requestConfig.requestType == FriendRequestType.LETS_CHALLENGE)
        {
            ChatApiManager.Instance.RequestFriendToPlay(FB.UserId, new FriendRequestConfig { roomId = requestConfig.roomId, senderID = FB.UserId, senderName = FacebookManager.instance.user.name, message = "Atyare Reva de", requestType = FriendRequestType.NOT_NOW_CHALLENGE });
        }
        else if (requestConfig.requestType == FriendRequestType.YES_NOW_CHALLENGE)
        {
            ChatApiManager.Instance.RequestFriendToPlay(FB.UserId, new FriendRequestConfig { roomId = requestConfig.roomId, senderID = FB.UserId, senderName = FacebookManager.instance.user.name, message = "Mare kaik locho avyo", requestType = FriendRequestType.UNABLETO_PLAY });
        }
       
        HideView();
    }
    /// <summary>
    /// The popup is not hidden here. It is hidden by the onJoinedRoom handler, and other request
    /// types do nothing.
    /// </summary>
    public void YesNow()
    {
        if (requestConfig.requestType == FriendRequestType.LETS_CHALLENGE)
        {
            ChatApiManager.Instance.RequestFriendToPlay(FB.UserId, new FriendRequestConfig { roomId = requestConfig.roomId, senderID = FB.UserId, senderName =FacebookManager.instance.user.name, message = "Ha to hal kar join", requestType = FriendRequestType.YES_NOW_CHALLENGE });
            MultiPlayerManager.selectedRoom = requestConfig.roomId;
            // The room id is the local user id, which matches the senderID that the other side
            // will join.
            HotsGame(FB.UserId);
            
        }else if (requestConfig.requestType == FriendRequestType.YES_NOW_CHALLENGE)
        {
            MultiPlayerManager.selectedRoom = requestConfig.roomId;
            JoinRoom(requestConfig.senderID);
        }
    }
}
