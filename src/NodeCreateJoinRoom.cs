/*
 * Runs the matchmaking flow from the menu: it connects to the socket server if needed and
 * registers the user, then either requests a room list and creates a visible two-player room, or
 * creates a hidden room aimed at one challenged user id. While the object is enabled, it listens
 * to static events on NodeNetworkManager and MultiPlayerManager. The private state field records
 * progress, and the timeout coroutines poll it each frame, so moving to a new state ends their
 * wait without a cancel. Once two players are present in normal mode, or a friend accepts a
 * challenge, it fills MultiPlayerManager.networkPlayers. Only the client whose local id equals
 * roomData.playerId then sends the start-game message, while cancels and failures all go through
 * OnCancelAndQuit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodeCreateJoinRoom : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so the most recently awakened component is the one other code reaches.
	/// </summary>
	public static NodeCreateJoinRoom Instance;

	[SerializeField]
	private State state = State.DISCONNCETED;

    public GameMode gameMode;

	/// <summary>
	/// Seconds DoConnecting waits for a connection before giving up.
	/// </summary>
	private float connectionTimeOut = 3f;

	/// <summary>
	/// Seconds DoWaitForStartGame waits while the state stays WAIT_FOR_START_GAME.
	/// </summary>
	private float waitForGameStart = 7f;

	/// <summary>
	/// Set when StartGameTest must connect first, so the connected handler goes on to CreateMatch;
	/// it is cleared when used and on cancel so a later connect does not search again.
	/// </summary>
	private bool createMatchOnConnect = false;

	public enum GameMode
    {        
        CHALLENGE,
        NORMAL

    }

    private enum State
    {
        DISCONNCETED,
        CONNECTING,
        CONNCETED,
        WAIT_FOR_START_GAME,
        GAME_STARTED
    }

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Each subscription is removed in OnDisable, so a disabled object receives no callbacks and
	/// re-enabling does not add a second handler.
	/// </summary>
	void OnEnable() {
		NodeNetworkManager.onConnected 			+= NodeNetworkManager_onConnected;
		NodeNetworkManager.onRoomListUpdated 	+= NodeNetworkManager_onRoomListUpdated;
		NodeNetworkManager.onJoinedRoom 		+= NodeNetworkManager_onJoinedRoom;
		NodeNetworkManager.onJoinRoomFailed 	+= NodeNetworkManager_onJoinRoomFailed;
		NodeNetworkManager.onCreateRoomFailed 	+= NodeNetworkManager_onCreateRoomFailed;
		NodeNetworkManager.onGameStarted 		+= NodeNetworkManager_onGameStarted;
		MultiPlayerManager.onNetworkStartGame 	+= MultiPlayerManager_onNetworkStartGame;
		NodeNetworkManager.onReceiveResponseFromFriend += NodeNetworkManager_onReceiveResponseFromFriend;
		NodeNetworkManager.onPlayerConnected += NodeNetworkManager_onPlayerConnected;
	}

	void OnDisable(){
		NodeNetworkManager.onConnected 			-= NodeNetworkManager_onConnected;
		NodeNetworkManager.onRoomListUpdated 	-= NodeNetworkManager_onRoomListUpdated;
		NodeNetworkManager.onJoinedRoom 		-= NodeNetworkManager_onJoinedRoom;
		NodeNetworkManager.onJoinRoomFailed 	-= NodeNetworkManager_onJoinRoomFailed;
		NodeNetworkManager.onCreateRoomFailed 	-= NodeNetworkManager_onCreateRoomFailed;
		NodeNetworkManager.onGameStarted 		-= NodeNetworkManager_onGameStarted;
		MultiPlayerManager.onNetworkStartGame 	-= MultiPlayerManager_onNetworkStartGame;
		NodeNetworkManager.onReceiveResponseFromFriend -= NodeNetworkManager_onReceiveResponseFromFriend;
		NodeNetworkManager.onPlayerConnected -= NodeNetworkManager_onPlayerConnected;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// When already connected, the connected handler is called directly so registration still runs;
	/// createMatchOnConnect is not set here, so no opponent search follows.
	/// </summary>
	public void StartNetworkGame(){
		if(!NodeNetworkManager.Instance.IsConnected()){
			state = State.CONNECTING;
			MainUIManager.instance.loadingScreen.ShowLoadingScreen("Connecting to network...",OnCancelAndQuit);
			StartCoroutine(DoConnecting());
			NodeNetworkManager.Instance.Connect();
		}else{
			NodeNetworkManager_onConnected();	
		}
	}

	public void StartGameTest(GameMode gameMode){
		
        this.gameMode = gameMode;

		if(!NodeNetworkManager.Instance.IsConnected()){
			state = State.CONNECTING;
			MainUIManager.instance.loadingScreen.ShowLoadingScreen("Connecting to network...",OnCancelAndQuit);
			StartCoroutine(DoConnecting());
			// Must be set before onConnected fires, otherwise the handler would only register and
			// hide the loading screen.
			createMatchOnConnect = true;
			NodeNetworkManager.Instance.Connect();

			Debug.LogError("One GG....");
		}else{

			Debug.LogError("Two GG....");

			CreateMatch();
		}
		
	}

	/// <summary>
	/// Serves both as the loading screen's cancel callback and as the failure path for timeouts and
	/// failed create or join.
	/// </summary>
	void OnCancelAndQuit(){
		createMatchOnConnect = false;
		NodeNetworkManager.Instance.LeaveRoom();
		MainUIManager.instance.OpenMainScreenTest();
		MainUIManager.instance.loadingScreen.HideLoadingScreen();
	}

	/// <summary>
	/// Forces NORMAL mode. The room name is "Room" plus an integer from 0 to int.MaxValue - 1,
	/// because the int overload of Random.Range excludes the upper bound.
	/// </summary>
	void CreateRoom(){
        gameMode = GameMode.NORMAL;
        CreateRoomData createRoomData = new CreateRoomData();
		createRoomData.roomName	= "Room"+Random.Range(0,int.MaxValue);
        createRoomData.maxPlayers = 2;
		createRoomData.userId = PlayerPrefs.GetInt("USER_ID");
		createRoomData.roomProperties.Add("bi",""+MultiPlayerManager.selectedRoom);
		createRoomData.roomProperties.Add("isVisible","true");

		NodeNetworkManager.Instance.CreateRoom(createRoomData);
	}

	public void CreateRoomForChallange(int userId2){
        gameMode = GameMode.CHALLENGE;

		CreateRoomData createRoomData = new CreateRoomData();
		// Resetting the static selectedRoom to -1 before it is written into "bi" makes every
		// challenge room carry "-1", and later readers of selectedRoom see -1 too.
		MultiPlayerManager.selectedRoom = -1;
		createRoomData.roomName	= "Room"+Random.Range(0,int.MaxValue);
        createRoomData.maxPlayers = 2;
		createRoomData.userId = PlayerPrefs.GetInt("USER_ID");
		createRoomData.userId2 = userId2;
		createRoomData.roomProperties.Add("bi",""+MultiPlayerManager.selectedRoom);
		// Hidden, unlike rooms from CreateRoom, and tied to the invited userId2.
		createRoomData.roomProperties.Add("isVisible","false");

		NodeNetworkManager.Instance.CreateRoom(createRoomData);
	}

	/// <summary>
	/// Rebuilds the dictionary from the room's player list, keyed by user id; Dictionary.Add throws
	/// if two entries share an id.
	/// </summary>
	void SetNetworkPlayers(){

		MultiPlayerManager.Instance.networkPlayers = new Dictionary<string, NetworkPlayerConfig>();
		List<NetworkPlayerData> playerList = NodeNetworkManager.Instance.roomData.room.playerList;

		for(int i = 0;i < playerList.Count;i++){
			MultiPlayerManager.Instance.networkPlayers.Add(playerList[i].GetPlayerUserId(),
				new NetworkPlayerConfig{
					vieID = playerList[i].GetPlayerUserId(),
					playerName = playerList[i].GetPlayerName(),
					characterID = playerList[i].GetCharacterID()
				});
				
		}

	}

	/// <summary>
	/// Progress i rises from 0 to 1 over connectionTimeOut seconds: rate is 1/3, so at 60 fps each
	/// frame adds about 0.0056 and about 180 frames pass before the loop ends.
	/// </summary>
	IEnumerator DoConnecting(){
		float i = 0f;
		float rate = 1/connectionTimeOut;
		
		while( i < 1f && state == State.CONNECTING){
			i += Time.deltaTime * rate;
			yield return 0;
		}

		// Still CONNECTING after the full wait means no connection, so the flow is cancelled and
		// the user is told why.
		if(state == State.CONNECTING){
			OnCancelAndQuit();
			MainUIManager.instance.messageView.ShowView("Could Not Connect To Server.\n Plz check internet connection and try again.");	
		}
		
	}


	IEnumerator DoWaitForStartGame(){
		float i = 0f;
		float rate = 1/waitForGameStart;
		
		// Same progress scheme as DoConnecting: with a wait of 7 seconds, rate is about 0.143 per
		// second.
		while( i < 1f && state == State.WAIT_FOR_START_GAME){
			i += Time.deltaTime * rate;
			yield return 0;
		}

		if(state == State.WAIT_FOR_START_GAME){
			OnCancelAndQuit();
		}
		
	}

	void NodeNetworkManager_onConnected(){
		Debug.LogWarning("SOCKET CONNECTED");

		NodeNetworkManager.Instance.RegisterUser();
        NodeNetworkManager.Instance.RegisterForChallange();
        // The state leaves CONNECTING here, which lets the running DoConnecting end quietly.
        state = State.CONNCETED;
		MainUIManager.instance.loadingScreen.HideLoadingScreen();
		if(createMatchOnConnect){
			// Cleared before CreateMatch, so any later connect event does not search again.
			createMatchOnConnect = false;
			CreateMatch();
		}


			
	}
	/// <summary>
	/// Name and character index are stored as player properties "n" and "c" before the room list is
	/// requested, so they are already set when the reply leads to room creation.
	/// </summary>
	void CreateMatch(){
		MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent...",OnCancelAndQuit);
		NodeNetworkManager.Instance.SetPlayerCustomProperties("n",DataManager.Instance.userName);
		NodeNetworkManager.Instance.SetPlayerCustomProperties("c",DataManager.Instance.selectedCharacterIndex+"");

		NodeNetworkManager.Instance.GetRoomList();
	}


	void NodeNetworkManager_onRoomListUpdated(){
		bool isFound = false;

		Debug.LogWarning("IS FOUND  : "+isFound);

		if(!isFound){
			CreateRoom();
		}
	}
    
	/// <summary>
	/// Only challenge rooms wait for the friend's answer; normal rooms proceed from
	/// onPlayerConnected.
	/// </summary>
	void NodeNetworkManager_onJoinedRoom(){
        if (gameMode == GameMode.CHALLENGE)
        {
            NodeNetworkManager.Instance.RegisterForResponse();
        }
	}

	void NodeNetworkManager_onJoinRoomFailed(){
		OnCancelAndQuit();
	}
	
	void NodeNetworkManager_onCreateRoomFailed(){
		OnCancelAndQuit();
	}

	void NodeNetworkManager_onGameStarted(){

	}

    void NodeNetworkManager_onPlayerConnected(string playerId)
    {
        
        // Starts only in NORMAL mode and only when the room holds exactly two players.
        if(gameMode == GameMode.NORMAL && NodeNetworkManager.Instance.roomData.room.playerList.Count == 2){

			state = State.GAME_STARTED;
			SetNetworkPlayers();
			// Only the client matching roomData.playerId sends the start message and stops the
			// connection coroutine, so only one of the two clients starts the game.
			if(NodeNetworkManager.Instance.GetLocalPlayerID() == NodeNetworkManager.Instance.roomData.playerId){
				MultiPlayerManager.Instance.SendStartNetworkGame();
				NodeNetworkManager.Instance.StopConnectionCoroutine();
			}
			
		}		

    }

    void NodeNetworkManager_onReceiveResponseFromFriend(ChallengeResponseModel challengeResponseModel)
    {
        Debug.LogWarning("NodeNetworkManager_onReceiveResponseFromFriend");

		// The friend panel closes whether the challenge was accepted or declined.
		MainUIManager.instance.panelPlayWithfriend.gameObject.SetActive(false);

        // Acceptance follows the same steps as the normal two-player start.
        if (challengeResponseModel.status)
        {
			state = State.GAME_STARTED;
			SetNetworkPlayers();

            Debug.LogWarning("NodeNetworkManager_onReceiveResponseFromFriend22222222222");

			if(NodeNetworkManager.Instance.roomData.playerId == NodeNetworkManager.Instance.GetLocalPlayerID()){
				MultiPlayerManager.Instance.SendStartNetworkGame();
                Debug.LogWarning("NodeNetworkManager_onReceiveResponseFromFriend3333333333333333");
            }
        }else if(challengeResponseModel.data.ToString() == NodeNetworkManager.Instance.GetLocalPlayerID()){
			MainUIManager.instance.loadingScreen.HideLoadingScreen();
			MainUIManager.instance.messageView.ShowView(challengeResponseModel.message);	
		}

    }

	/// <summary>
	/// The loading screen stays up until the start-game event arrives with its seed.
	/// </summary>
	void MultiPlayerManager_onNetworkStartGame(int seed){
		MainUIManager.instance.loadingScreen.HideLoadingScreen();
	}

}
