/*
 * Runs two-player matchmaking over Photon, falling back to a fake opponent when no real match
 * happens. StartNetworkGame connects if needed, then the lobby callback scans the room list for a
 * room with the same bet and a close player level. If none is found within refreshRoomTime
 * seconds, it creates its own room and waits for an opponent. The two flags and createdRoomName
 * are shared by the Photon callbacks and coroutines, and each callback acts only while a search or
 * wait is in progress. Coroutines are started by name, so StopAllThreds cancels every pending
 * timeout at once.
 */
using UnityEngine;
using System.Collections;

public class RandomCreateJoinRoom : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last enabled instance to wake is the one other code reaches.
    /// </summary>
    public static RandomCreateJoinRoom instance;

    /// <summary>
    /// True from room creation until the game starts, the search is cancelled or a fallback runs.
    /// </summary>
    bool isWaitForOpponent;
    /// <summary>
    /// True while scanning the room list or joining a found room; it stays true until onJoinedRoom,
    /// so a failed join restarts the search.
    /// </summary>
    bool isSerchingForPlayer;
    /// <summary>
    /// Lets the room-list scan skip this client's own room; it is empty when no room is held.
    /// </summary>
    string createdRoomName = string.Empty;

    /// <summary>
    /// In CreateRoomHelper each count is a 0.5 s wait, so 15 is about 7.5 s there, while
    /// WaitForConnectionCalBack treats it as whole seconds.
    /// </summary>
    public int roomCreateWaitTime = 15;
    public int refreshRoomTime = 5;

    public int maxPlayerLevelTollerence = 10;
    /// <summary>
    /// Fractions of roomCreateWaitTime added as jitter; with 15 and (-0.2, 0.2) the wait count
    /// falls between 12 and 18.
    /// </summary>
    public Vector2 minMaxTimeTolerence = new Vector2(-0.2f, 0.2f);

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Joining the lobby and reaching the master server both lead to the same search start.
        PhotonNetworkManager.onJoinLobySuccess += PhotonNetworkManager_onConnectedToPhotonNetwork;
        PhotonNetworkManager.onConnectedToMaster += PhotonNetworkManager_onConnectedToPhotonNetwork;
        PhotonNetworkManager.onCreatedRoom += PhotonNetworkManager_onCreatedRoom;
        PhotonNetworkManager.onJoinedRoom += PhotonNetworkManager_onJoinedRoom;
        PhotonNetworkManager.onPhotonJoinRoomFailed += PhotonNetworkManager_onPhotonJoinRoomFailed;
        PhotonNetworkManager.onFailedToConnectToPhoton += PhotonNetworkManager_onFailedToConnectToPhoton;
        MultiPlayerManager.onNetworkStartGame += MultiPlayerManager_onNetworkStartGame;
        PhotonNetworkManager.onReceivedRoomListUpdatePhoton += PhotonNetworkManager_onReceivedRoomListUpdatePhoton;
        PhotonNetworkManager.onDisconnectedFromPhoton += PhotonNetworkManager_onDisconnectedFromPhoton;
        PhotonNetworkManager.onMaxCCULimitReached += PhotonNetworkManager_onMaxCCULimitReached;
    }
    void OnDisable()
    {
        PhotonNetworkManager.onJoinLobySuccess -= PhotonNetworkManager_onConnectedToPhotonNetwork;
        PhotonNetworkManager.onConnectedToMaster -= PhotonNetworkManager_onConnectedToPhotonNetwork;
        PhotonNetworkManager.onCreatedRoom -= PhotonNetworkManager_onCreatedRoom;
        PhotonNetworkManager.onJoinedRoom -= PhotonNetworkManager_onJoinedRoom;
        PhotonNetworkManager.onPhotonJoinRoomFailed -= PhotonNetworkManager_onPhotonJoinRoomFailed;
        PhotonNetworkManager.onFailedToConnectToPhoton -= PhotonNetworkManager_onFailedToConnectToPhoton;
        MultiPlayerManager.onNetworkStartGame -= MultiPlayerManager_onNetworkStartGame;
        PhotonNetworkManager.onReceivedRoomListUpdatePhoton -= PhotonNetworkManager_onReceivedRoomListUpdatePhoton;
        PhotonNetworkManager.onDisconnectedFromPhoton -= PhotonNetworkManager_onDisconnectedFromPhoton;
        PhotonNetworkManager.onMaxCCULimitReached -= PhotonNetworkManager_onMaxCCULimitReached;
    }

    /// <summary>
    /// Clears any coroutines left from an earlier search before starting a new one.
    /// </summary>
    public void StartNetworkGame()
    {
        StopAllThreds();
        CheckForConnection();
    }

    /// <summary>
    /// Only during matchmaking: the player is moved to a fake opponent instead of waiting.
    /// </summary>
    void PhotonNetworkManager_onMaxCCULimitReached()
    {
        if (isSerchingForPlayer || isWaitForOpponent)
        {
            isSerchingForPlayer = false;
            isWaitForOpponent = false;
            FakePlayer.instance.CreateFakePlayer();
            StopAllThreds();
        }
    }

    /// <summary>
    /// Passed to the loading screen as its cancel action; the room is hidden before leaving so no
    /// other client picks it from the list meanwhile.
    /// </summary>
    void OnCancelAndQuit()
    {
        StopAllThreds();

        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.room.visible = false;
            PhotonNetwork.LeaveRoom();
        }
        createdRoomName = string.Empty;
        isSerchingForPlayer = false;
        isWaitForOpponent = false;
        MainUIManager.instance.OpenMainScreenTest();
        MainUIManager.instance.loadingScreen.HideLoadingScreen();
    }

    /// <summary>
    /// When already connected, the connected handler is called directly, because no connect
    /// callback will arrive.
    /// </summary>
    void CheckForConnection()
    {
        isSerchingForPlayer = true;
        isWaitForOpponent = false;

        Singleton<AnalyticsManager>.Instance.LogEvent("Multiplayer Search", "Searching", "Searching", 1);

        if (!PhotonNetwork.connected)
        {
            PhotonNetworkManager.Instance.ConnectToPhotonNetwork();
            MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent...", OnCancelAndQuit);
        }
        else
        {
            PhotonNetworkManager_onConnectedToPhotonNetwork();
        }
    }
    void CreateNetworkRoom()
    {
        // Rooms can only be created on the master server; otherwise it reconnects and leaves the
        // flags unchanged.
        if(PhotonNetwork.connectedAndReady && PhotonNetwork.networkingPeer.server == ServerConnection.MasterServer)
        {
            MultiPlayerManager.Instance.SetNetwork(false);
            // Listing betID and playerLevel for the lobby is what lets other clients read them in
            // PhotonNetworkManager_onReceivedRoomListUpdatePhoton.
            var roomProperties = new RoomOptions() { maxPlayers = 2, customRoomPropertiesForLobby = new string[] { "betID", "playerLevel" } };
            roomProperties.customRoomProperties = new ExitGames.Client.Photon.Hashtable()
         {
            { "betID", MultiPlayerManager.selectedRoom },
            { "playerLevel", DataManager.Instance.GetLevelInfo().currentLevelNumber}
         };

            // Random.Range with ints excludes the maximum, so names look like
            // "Room-0..9999-<bet>".
            createdRoomName = "Room-" + Random.Range(0, 10000) + "-" + MultiPlayerManager.selectedRoom;
            // The phase switches to waiting only when CreateRoom accepts the request.
            if (PhotonNetwork.CreateRoom(createdRoomName, roomProperties, TypedLobby.Default))
            {
                isSerchingForPlayer = false;
                isWaitForOpponent = true;
            }
        }
        else
        {
            PhotonNetworkManager.Instance.ConnectToPhotonNetwork();
        }
    }
    void StopAllThreds()
    {
        StopAllCoroutines();
    }
    void ReadyAndStartGame()
    {
        PhotonNetwork.room.visible = false;
        isSerchingForPlayer = false;
        isWaitForOpponent = false;
        MultiPlayerManager.Instance.SendStartNetworkGame();
    }
    /// <summary>
    /// Stopping coroutines here stops RefreshRoomList from creating a room and cancels the overall
    /// timeout while the join is pending.
    /// </summary>
    void ReadyAndJoinRoom(string room)
    {
        isWaitForOpponent = false;
        StopAllCoroutines();
        PhotonNetwork.JoinRoom(room);
    }

    #region photon callbacks
    /// <summary>
    /// Ignored outside matchmaking; otherwise state is cleared and a network check decides between
    /// a fake opponent and quitting.
    /// </summary>
    void PhotonNetworkManager_onDisconnectedFromPhoton()
    {
        if(isSerchingForPlayer || isWaitForOpponent)
        {
            isWaitForOpponent = false;
            createdRoomName = string.Empty;
            isSerchingForPlayer = false;
            StopAllThreds();

            StartCoroutine("CheckNetAndCreateFakePlayer");
        }
    }
    /// <summary>
    /// Runs the search only if it was asked for. RefreshRoomList gives the room list time to
    /// arrive, and WaitForConnectionCalBack is the overall timeout.
    /// </summary>
    void PhotonNetworkManager_onConnectedToPhotonNetwork()
    {
        if(isSerchingForPlayer)
        {
            if(PhotonNetwork.connectedAndReady)
            {
                MultiPlayerManager.Instance.SetNetwork(false);
                MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent...", OnCancelAndQuit);
                StartCoroutine("RefreshRoomList");
                StartCoroutine("WaitForConnectionCalBack");
            }
            else
            {
                MainUIManager.instance.messageView.ShowView("Soory ! \n Try after some time.");
            }
        }
    }
    void PhotonNetworkManager_onCreatedRoom()
    {
        StartCoroutine("CreateRoomHelper");
    }
    /// <summary>
    /// Only the joining client adds itself to a fresh player table and sends its name and
    /// character; the room creator waits in CreateRoomHelper for the count to exceed one.
    /// </summary>
    void PhotonNetworkManager_onJoinedRoom()
    {
        isSerchingForPlayer = false;
        if (!PhotonNetwork.isMasterClient)
        {
            MultiPlayerManager.Instance.networkPlayers = new System.Collections.Generic.Dictionary<string, NetworkPlayerConfig>();
            MultiPlayerManager.Instance.networkPlayers.Add(PhotonNetwork.player.ID.ToString(), new NetworkPlayerConfig() { vieID = PhotonNetwork.player.ID + "", playerName = DataManager.Instance.userName, characterID = DataManager.Instance.selectedCharacterIndex });
            MultiPlayerManager.Instance.SendMyNetworkNames(new NetworkPlayerConfig() { vieID = PhotonNetwork.player.ID + "", playerName = DataManager.Instance.userName, characterID = DataManager.Instance.selectedCharacterIndex });
        }
    }
    /// <summary>
    /// While searching, a failed join restarts the whole search; in any other phase it is handled
    /// like a connection failure.
    /// </summary>
    void PhotonNetworkManager_onPhotonJoinRoomFailed()
    {
        if (isSerchingForPlayer)
        {
            StopAllThreds(); 
            CheckForConnection();
        }
        else
        {
            PhotonNetworkManager_onFailedToConnectToPhoton();
        }
    }
    void PhotonNetworkManager_onFailedToConnectToPhoton()
    {
        if(isSerchingForPlayer || isWaitForOpponent)
        {
            isWaitForOpponent = false;
            createdRoomName = string.Empty;
            isSerchingForPlayer = false;
            StopAllThreds();

            StartCoroutine("CheckNetAndCreateFakePlayer");
        }
    }

    void MultiPlayerManager_onNetworkPlayerUpdate()
    {
        if(isSerchingForPlayer && PhotonNetwork.isMasterClient)
        {
            if(MultiPlayerManager.Instance.networkPlayers.Count > 1)
                MultiPlayerManager.Instance.SendStartNetworkGame();
        }
    }
    /// <summary>
    /// Starting the game stops every timeout and fallback coroutine.
    /// </summary>
    void MultiPlayerManager_onNetworkStartGame(int seed)
    {
        StopAllCoroutines();
        MainUIManager.instance.loadingScreen.HideLoadingScreen();
    }
    void PhotonNetworkManager_onReceivedRoomListUpdatePhoton()
    {
        RoomInfo[] rm = PhotonNetwork.GetRoomList();
        Debug.Log("Total rooms : " + rm.Length);
        bool isFound = false;
        if(rm.Length > 0 && isSerchingForPlayer)
        {
            int myLevel = DataManager.Instance.GetLevelInfo().currentLevelNumber;

            // Since offset grows by one as lvl grows by one, lvl runs from myLevel up to myLevel +
            // maxPlayerLevelTollerence. With level 5 and a tolerance of 10, levels 5 through 15
            // are tried, own level first, and lower levels are not tried.
            int offset = 0;
            for(int lvl = myLevel - offset; lvl < myLevel + offset + 1; lvl++)
            {
                foreach (RoomInfo r in rm)
                {
                    Debug.Log("Room :-" + r.name);
                    int bet = (int)r.customProperties["betID"];
                    int player_lvl = (int)r.customProperties["playerLevel"];
                    // A room must match the selected bet and the level under test, and must not be
                    // this client's own room.
                    if (bet == MultiPlayerManager.selectedRoom && player_lvl == lvl && createdRoomName != r.name)
                    {
                        ReadyAndJoinRoom(r.name);
                        isFound = true;
                        break;
                    }
                }
                // The inner break only leaves the foreach, so this break ends the level loop.
                if(isFound)
                {
                    break;
                }
                offset = Mathf.Clamp(offset + 1, -maxPlayerLevelTollerence, maxPlayerLevelTollerence);
            }
        }
        if(isFound)
        {
            StopAllCoroutines();
        }
    }
    #endregion

    /// <summary>
    /// Sets the searching flag again and gives room-list updates refreshRoomTime seconds to find a
    /// match before a room is created.
    /// </summary>
    IEnumerator RefreshRoomList()
    {
        isSerchingForPlayer = true;
        int iter = 0;
        while(iter < refreshRoomTime)
        {
            yield return new WaitForSeconds(1);
            iter++;
        }
        CreateNetworkRoom();
    }

    IEnumerator CreateRoomHelper()
    {
        // The result is a float compared with an int counter, so 13.4 gives 14 iterations of 0.5
        // s, about 7 s.
        float rndTime = roomCreateWaitTime + Random.Range(roomCreateWaitTime * minMaxTimeTolerence.x, roomCreateWaitTime * minMaxTimeTolerence.y);

        int iter = 0;
        while(iter < rndTime )
        {
            // The start is checked on every half-second step, so the game begins soon after an
            // opponent registers.
            if(PhotonNetwork.isMasterClient && MultiPlayerManager.Instance.networkPlayers.Count > 1 && isWaitForOpponent)
            {
                ReadyAndStartGame();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
            iter++;
        }
        if (PhotonNetwork.isMasterClient && MultiPlayerManager.Instance.networkPlayers.Count > 1 && isWaitForOpponent)
        {
            ReadyAndStartGame();
        }
        else if(isWaitForOpponent || isSerchingForPlayer)
        {
            if (PhotonNetwork.room != null)
            {
                PhotonNetwork.room.visible = false;
                PhotonNetwork.LeaveRoom();
            }
            isWaitForOpponent = false;
            createdRoomName = string.Empty;
            isSerchingForPlayer = false;
            FakePlayer.instance.CreateFakePlayer();
            // The flags are already cleared, so the disconnect handler's guard skips its fallback
            // and no second fake player is made.
            PhotonNetwork.Disconnect();
            StopAllThreds();
            yield break;
        }
    }
    IEnumerator CheckNetAndCreateFakePlayer()
    {
        // i grows by 0.2 per second of frame time, so availability is polled each frame for about
        // 5 s.
        float rate = 0.2f,i=0;
        MultiPlayerManager.Instance.StartCheckingConnections(false);
        bool isFoundConnections = false;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            Debug.Log("Is There network : " + MultiPlayerManager.isNetworkAvailable);
            if (MultiPlayerManager.isNetworkAvailable)
            {
                isFoundConnections = true;
                break;
            }
            yield return 0;
        }

        MultiPlayerManager.Instance.StopCheckingConnections();
        if(isFoundConnections)
        {
            FakePlayer.instance.CreateFakePlayer();    
        }
        else
        {
            MainUIManager.instance.messageView.ShowView("No Internet! Can not connect to server.");
            OnCancelAndQuit();
        }
    }

    IEnumerator WaitForConnectionCalBack()
    {
        // With the defaults this is 20 s from the start of the search. It is cancelled by a join,
        // a game start or any path that stops all coroutines.
        yield return new WaitForSeconds(roomCreateWaitTime + refreshRoomTime);
        PhotonNetwork.Disconnect();
        // Called directly so the fallback runs even without a disconnect event; the flag guard
        // keeps a later event from repeating it.
        PhotonNetworkManager_onDisconnectedFromPhoton();
    }
}
