/*
 * Coordinates a networked turn-based dice game, listening to events from three network managers
 * (PhotonNetworkManager, NodeNetworkManager and NetworkManager) and sending outgoing actions
 * through whichever INetwork connection SetNetwork picked. Incoming messages arrive as static
 * events raised by the Raise methods, and handlers here update the shared turn state. Players live
 * in networkPlayers, keyed by network ID, and a player's turn ID is the position of that key in
 * networkPlayers.Keys, so myID, currentTurnID and dissconnectedPlayersTurdID all depend on that
 * key order. Turn countdowns and the connection check run as coroutines that are started and
 * stopped by name. Disconnect handlers choose a response by phase: running game, scene loading, or
 * lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ExitGames.Client.Photon;
using TAG.LocalNetwork.Peer2Peer;
using System.Linq;
using Newtonsoft.Json;

public class MultiPlayerManager : MonoBehaviour  {
    /// <summary>
    /// Set in Awake; the rest of the code reaches the manager through this field.
    /// </summary>
    public static MultiPlayerManager Instance;
    /// <summary>
    /// Index into DataManager.multiPlayerRoomProperties used to grant win rewards; a value of -1
    /// skips the rewards.
    /// </summary>
    public static int selectedRoom;
	public delegate void OnNetworkPlayerTurnOver(int turnID);
	/// <summary>
	/// This class subscribes its own handler, which ends the local turn and generates the next one.
	/// </summary>
	public static event OnNetworkPlayerTurnOver onNetworkPlayerTurnOver;

	public delegate void OnNetworkDiceData(DiceData data,float ping);
	public static event OnNetworkDiceData onNetworkDiceData;

	public delegate void OnNetworkDiceCount(int diceCoubt, Vector3 diceAngle);
	public static event OnNetworkDiceCount onNetworkDiceCount;

	public delegate void OnNetworkDiceThrow(DiceThrowData dData);
	public static event OnNetworkDiceThrow onNetworkDiceThrow;

	public delegate void OnGammePlaySceneLoaded();
	public static event OnGammePlaySceneLoaded onGammePlaySceneLoaded;

	public delegate void OnNetworkPlayerUpdate();
	public static event OnNetworkPlayerUpdate onNetworkPlayerUpdate;

	public delegate void OnNetworkPlayerDetailReceived(NetworkPlayerConfig player);
	/// <summary>
	/// Raised by RaiseOnNetworkPlayerDetailReceived and carries a whole NetworkPlayerConfig, not
	/// only a name.
	/// </summary>
	public static event OnNetworkPlayerDetailReceived onNetworkNameReceived;

	public delegate void OnNetworkAllNameReceived(Dictionary<string,NetworkPlayerConfig> players);
	public static event OnNetworkAllNameReceived onNetworkAllNameReceived;

	public delegate void OnNetworkStartGame(int seed);
	public static event OnNetworkStartGame onNetworkStartGame;

	public delegate void OnNetworkNextTurn(int turnId);
	public static event OnNetworkNextTurn onNetworkNextTurn;

	/// <summary>
	/// Network ID to player config. The index of a key is that player's turn ID.
	/// InitializeMultiplayer and the room-created and server-initialized handlers recreate it, and
	/// the all-names handler replaces it outright.
	/// </summary>
	public Dictionary<string, NetworkPlayerConfig> networkPlayers;

	/// <summary>
	/// Awake fills this with the NodeNetworkConnection found in the scene, and SetNetwork later
	/// replaces it.
	/// </summary>
	public INetwork networkConnection;
	public INetworkManager networkManager;

	public NetworkView nView;
	
	public PhotonView photonView;

	public int currentTurnID;

	/// <summary>
	/// Index of the local player's key in networkPlayers; List.IndexOf gives -1 when the ID is
	/// absent.
	/// </summary>
	public int myID;

	public int networkPlayersSceneLoadedConfirmation;

	public bool isReadyToPlayGame;

	public bool isOnlineMultiplayer;
	
	/// <summary>
	/// Turn IDs of players who left. IsReadyToPlay subtracts its count from the player total. The
	/// start-game handler recreates it for each game.
	/// </summary>
	public List<int> dissconnectedPlayersTurdID;

	public bool isGameRunning;

	/// <summary>
	/// Compared against the active player count in IsReadyToPlay, and reset to 0 whenever a turn
	/// ends.
	/// </summary>
	public int readyToPlayPlayers;

	public bool isSceneLoading;

	/// <summary>
	/// Length of one turn countdown, in seconds.
	/// </summary>
	public float turnTime;

	public MultiplayerInformation opponentInfo;

	/// <summary>
	/// CheckForNetworkConnections sets this to true and then waits until other code clears it.
	/// </summary>
	internal bool isConnectionCheckRequested;

	private void Awake()
	{
		Instance = this;
        // Acts as the default connection until SetNetwork picks a transport.
        networkConnection = FindObjectOfType<NodeNetworkConnection>();
	}

	private void OnEnable()
	{
		// OnDisable removes exactly these subscriptions, so a disabled manager no longer reacts to
		// the static events.
		onNetworkAllNameReceived += MultiPlayerManager_onNetworkAllNameReceived;
		onNetworkNameReceived += MultiPlayerManager_onNetworkNameReceived;
		onNetworkStartGame += MultiPlayerManager_onNetworkStartGame;
		onNetworkNextTurn += MultiPlayerManager_onNetworkNextTurn;
		onGammePlaySceneLoaded += MultiPlayerManager_onGammePlaySceneLoaded;
		onNetworkPlayerTurnOver += MultiPlayerManager_onNetworkPlayerTurnOver;

		PhotonNetworkManager.onCreatedRoom += PhotonNetworkManager_onCreatedRoom;
		PhotonNetworkManager.onPhotonPlayerDisconnected += PhotonNetworkManager_onPhotonPlayerDisconnected;
		PhotonNetworkManager.onDisconnectedFromPhoton += PhotonNetworkManager_onDisconnectedFromPhoton;

        NodeNetworkManager.onPlayerDisconnected += NodeNetworkManager_onPlayerDisconnected; ;
        NodeNetworkManager.onDisconnected += NodeNetworkManager_onDisconnected;

        NetworkManager.onNetworkServerInitialized += NetworkManager_onNetworkServerInitialized;
        NetworkManager.onNetworkPlayerDisConnected += NetworkManager_onNetworkPlayerDisConnected;
        NetworkManager.onNetworkDisconnectFromServer += NetworkManager_onNetworkDisconnectFromServer;
    }

	private void OnDisable()
	{
		onNetworkAllNameReceived -= MultiPlayerManager_onNetworkAllNameReceived;
		onNetworkNameReceived -= MultiPlayerManager_onNetworkNameReceived;
		onNetworkStartGame -= MultiPlayerManager_onNetworkStartGame;
		onNetworkNextTurn -= MultiPlayerManager_onNetworkNextTurn;
		onGammePlaySceneLoaded -= MultiPlayerManager_onGammePlaySceneLoaded;
		onNetworkPlayerTurnOver -= MultiPlayerManager_onNetworkPlayerTurnOver;


		PhotonNetworkManager.onCreatedRoom -= PhotonNetworkManager_onCreatedRoom;
		PhotonNetworkManager.onPhotonPlayerDisconnected -= PhotonNetworkManager_onPhotonPlayerDisconnected;
		PhotonNetworkManager.onDisconnectedFromPhoton -= PhotonNetworkManager_onDisconnectedFromPhoton;


        NodeNetworkManager.onPlayerDisconnected -= NodeNetworkManager_onPlayerDisconnected;
        NodeNetworkManager.onDisconnected -= NodeNetworkManager_onDisconnected;

        NetworkManager.onNetworkServerInitialized -= NetworkManager_onNetworkServerInitialized;
        NetworkManager.onNetworkPlayerDisConnected -= NetworkManager_onNetworkPlayerDisConnected;
        NetworkManager.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;
    }

	/// <summary>
	/// In real multiplayer, returns the local player's stored state when playerID equals myID, and
	/// opponentInfo's state otherwise. In fake multiplayer, playerID 1 reads the fake player. In
	/// all other modes the local player's state is used. First throws InvalidOperationException
	/// when no entry has the requested power type.
	/// </summary>
	public PowerUpgradesState GetPowerUpgradeStateLevel(int playerID,PowerType type)
	{
		if(GlobalProperties.isMultiplayer)
		{
		    return myID == playerID ? DataManager.Instance.userDataContainer.powerState.First((PowerUpgradesState val) => val.powerType == type) : opponentInfo.powerUpgradeState.First((PowerUpgradesState val) => val.powerType == type);
		}
		else if(GlobalProperties.isFakeMultiplayer)
		{
		    return (playerID==1) ? FakePlayer.instance.fakePlayerPowerState.First((PowerUpgradesState val) => val.powerType == type) : DataManager.Instance.userDataContainer.powerState.First((PowerUpgradesState val) => val.powerType == type);
		}
		else
		{
		    return DataManager.Instance.userDataContainer.powerState.First((PowerUpgradesState val) => val.powerType == type);
		}
	}

	/// <summary>
	/// Uses the same selection as GetPowerUpgradeStateLevel, but here playerID 0 picks the local
	/// list in fake multiplayer. The stored list itself is returned, so callers that change it
	/// change the stored state.
	/// </summary>
	public List<PowerUpgradesState> GetPowerUpgrade(int playerID)
	{
		if(GlobalProperties.isMultiplayer)
		{
		    return myID == playerID ? DataManager.Instance.userDataContainer.powerState : opponentInfo.powerUpgradeState;
		}
		else if(GlobalProperties.isFakeMultiplayer)
		{
		    return (playerID == 0) ? DataManager.Instance.userDataContainer.powerState : FakePlayer.instance.fakePlayerPowerState;
		}
		else
		{
		    return DataManager.Instance.userDataContainer.powerState;
		}
	}


	/// <summary>
	/// Seconds without a successful connection check before the check loop treats the network as
	/// lost.
	/// </summary>
	public static int realiableNetworkWaitTime = 5;

	public static float timeSinceAvailable;
	
	/// <summary>
	/// For example, with Time.time at 20 and timeSinceAvailable at 14 this gives 6, which exceeds
	/// the wait time of 5.
	/// </summary>
	public static float totalNetworkTimeOfDisconnect
	{
		get
		{
			return Time.time - timeSinceAvailable;
		}
	}
	public static bool isNetworkAvailable;
	private bool isTimerRunning;

	/// <summary>
	/// Only online play runs the check loop; local play simply marks the network as available.
	/// </summary>
	public void StartCheckingConnections(bool defaultValue = true)
	{
		isNetworkAvailable = defaultValue;
		if(isOnlineMultiplayer)
		    StartCoroutine("CheckForNetworkConnections");
		else
			isNetworkAvailable = true;
	}

	public void StopCheckingConnections()
	{
		// Unity's string overload of StopCoroutine only stops coroutines started by name, and
		// StartCheckingConnections starts it that way.
		StopCoroutine("CheckForNetworkConnections");
	}

	#region Turn timer

	/// <summary>
	/// Shows the countdown during another player's turn. It stops any running timer first so two
	/// countdowns never overlap.
	/// </summary>
	public void StartNetworkTimer()
	{
		StopTurnTimer();
		StartCoroutine("StartNetworkTurnTimer");
	}

	/// <summary>
	/// Hides the timer UI and stops both countdown coroutines, whichever one is running.
	/// </summary>
	public void StopTurnTimer()
	{
		MainUIManager.instance.gamePlayMutliplayer.ShowTimer(false);
		isTimerRunning = false;
		StopCoroutine("StartTurnTimer");
		StopCoroutine("StartNetworkTurnTimer");
	}

	public void CheckForTurnTimer()
	{
		// isTimerRunning only becomes true after StartTurnTimer's first one-second wait.
		if(IsMyTurn() && !isTimerRunning)
		{
			StartCoroutine("StartTurnTimer",true);
		}
	}

	/// <summary>
	/// Runs when the local countdown expires. If it is still the local turn, it clears the ready
	/// count, tells peers that time ran out and the turn was executed, advances the turn locally
	/// and resets the dice.
	/// </summary>
	public void TurnTimeOver()
	{
		isTimerRunning = false;
		if(IsMyTurn() )
		{
			readyToPlayPlayers = 0;
			networkConnection.SendTimeOver(currentTurnID);
			networkConnection.SendTurnExcecuted();
			GameManager.Instance.GenerateNewTurn();
			DiceSwipeControl.Instance.ResetDiceValues();
		}
	  
	}

	/// <summary>
	/// Handles a turn over reported from the network. It does the same as TurnTimeOver, but sends
	/// no time-over message and leaves the dice as they are.
	/// </summary>
	private void MultiPlayerManager_onNetworkPlayerTurnOver(int turnID)
	{
		readyToPlayPlayers = 0;
		StopTurnTimer();
		networkConnection.SendTurnExcecuted();
		GameManager.Instance.GenerateNewTurn();
	}

	IEnumerator StartNetworkTurnTimer()
	{
		MainUIManager.instance.gamePlayMutliplayer.ShowTimer(true);
        // i moves from 0 to 1 over turnTime seconds of unscaled time, so a changed Time.timeScale
        // does not slow the countdown. If turnTime is 0, rate is infinite and the loop ends after
        // one frame.
        float rate = 1.0f / turnTime;
        float i = 0.0f;
		while( i < 1.0f)
		{
			i += rate * Time.unscaledDeltaTime;
			// Counts down whole seconds by truncation; for example, turnTime 15 at i = 0.5 gives
			// 7.5, shown as 7.
			int seconds = (int)Mathf.Lerp(turnTime,0,i);
            MainUIManager.instance.gamePlayMutliplayer.SetTimer(false,seconds,i);
			yield return 0;
		}
		MainUIManager.instance.gamePlayMutliplayer.ShowTimer(false);
	}

	/// <summary>
	/// Started by name with its argument. After a one-second wait it asks the connection to start
	/// the peers' timer, then counts down. When the countdown ends on the local turn, it calls
	/// TurnTimeOver.
	/// </summary>
	IEnumerator StartTurnTimer(bool isMyTurn)
	{
		yield return new WaitForSeconds(1);
		networkConnection.StartNetworkTimer();
		isTimerRunning = true;
		float rate = 1.0f / turnTime;
        float i = 0.0f;
		MainUIManager.instance.gamePlayMutliplayer.ShowTimer(true);
		while( i < 1.0f)
		{
			i += rate * Time.unscaledDeltaTime;
			int seconds = (int)Mathf.Lerp(turnTime,0,i);
            MainUIManager.instance.gamePlayMutliplayer.SetTimer(isMyTurn,seconds,i);
			yield return 0;
		}
		MainUIManager.instance.gamePlayMutliplayer.ShowTimer(false);
		if(isMyTurn)
		 TurnTimeOver();
	}
	#endregion

	#region Send Methods
	public void SendTurnOver()
	{
		networkConnection.SendTurnExcecuted();
	}

	public void SendDiceData(DiceData diceData)
	{
		networkConnection.SendDiceData(diceData);
	}

	public void SendReadyToPlayGame()
	{
		networkConnection.SendReadyToPlayGame();
	}

	public void SendDiceCount(int no, Vector3 diceAngle)
	{
		networkConnection.SendDiceCount(no,diceAngle);
	}

	public void SendDiceThrow(DiceThrowData dice)
    {
		networkConnection.SendDiceThrow(dice);
    }

	public void SendNextTurn(int turnID)
	{
		// Sets the turn locally before sending, so local state changes even if the message is
		// delayed.
		SetTurn(turnID);
		networkConnection.SendNextTurn(turnID);
	}

	/// <summary>
	/// Marks loading as finished and the game as running, then starts the connection checks. It
	/// then sends the confirmation and the local player info with its power upgrades.
	/// </summary>
	public void SendSceneLoadedConfirmation()
	{ 
		isSceneLoading = false;
		isGameRunning = true;
		StartCheckingConnections(true);
		networkConnection.SendSceneLoadedConfirmation();
		networkConnection.SendMyPowerUpgrades(new MultiplayerInformation{playerInfo = DataManager.Instance.userDataContainer.playerConfig,powerUpgradeState = DataManager.Instance.userDataContainer.powerState});
	}

	public void SetMyID()
	{
		List<string> keys = new List<string>(networkPlayers.Keys);
		myID = keys.IndexOf(networkManager.GetLocalPlayerID());
	}

	/// <summary>
	/// Keeps GameManager.turnCounter and currentTurnID in step.
	/// </summary>
	public void SetTurn(int turnID)
	{
		GameManager.Instance.turnCounter = turnID;
		currentTurnID = turnID;
	}

	public bool IsMyTurn()
	{
	    // Outside real multiplayer every turn counts as the local one; local network play also
	    // lands here, because SetNetwork clears isMultiplayer.
	    if (GlobalProperties.isMultiplayer)
	    {
		    return (myID == currentTurnID && isReadyToPlayGame && IsReadyToPlay()) ? true : false;
	    }
	    return true;
	}

	public bool IsReadyToPlay()
	{
		// For example, with 4 players and 1 disconnected, this is ready once readyToPlayPlayers is
		// at least 3.
		if(readyToPlayPlayers >= networkPlayers.Count - dissconnectedPlayersTurdID.Count){
			return true;
		}
		return false;
	}

	public void SetReadyToPlayPlayers()
	{
		// Sets the count to exactly the threshold IsReadyToPlay needs, then starts the local timer
		// if it is the local turn.
		readyToPlayPlayers = networkPlayers.Count - dissconnectedPlayersTurdID.Count;
		CheckForTurnTimer();
	}
	#endregion

	#region Network Initiilaztion
	/// <summary>
	/// Resets session state before a transport is chosen. Order matters for callers: SetNetwork
	/// calls this first and then overrides isMultiplayer for local play.
	/// </summary>
	public void InitializeMultiplayer()
	{
		isReadyToPlayGame = false;
		isSceneLoading = false;
		currentTurnID = 0;
		isGameRunning = false;
		Instance.StopCheckingConnections();
		GlobalProperties.isMultiplayer = true;
		GlobalProperties.totalGameplayStair = 50;
		Application.runInBackground = true;
        Instance.networkPlayers = new Dictionary<string, NetworkPlayerConfig>();
	} 
	
	/// <summary>
	/// Local play uses NetworkManager with a LocalNetworkConnection over nView and swaps the Photon
	/// RPC component for LocalNetworkRPC. Online play uses the Node manager's own connection.
	/// </summary>
	public void SetNetwork(bool isLocal)
	{
		isOnlineMultiplayer = !isLocal;
		InitializeMultiplayer();
		if(isLocal)
		{
		    GlobalProperties.isMultiplayer = false;
		    networkManager = NetworkManager.Instance;
		    networkConnection = new LocalNetworkConnection(nView);
		    if(GetComponent<PhotonNetworkRPC>() != null)
			    Destroy(GetComponent<PhotonNetworkRPC>());
		    if(GetComponent<LocalNetworkRPC>() == null)
			    gameObject.AddComponent<LocalNetworkRPC>();
		}
		else
		{
			networkManager = NodeNetworkManager.Instance;
		    networkConnection = NodeNetworkManager.Instance.nodeNetworkConnection;
		}
	}
	#endregion

	#region Network Callbacks

    private void MultiPlayerManager_onGammePlaySceneLoaded()
    {
       // Only real multiplayer sends the confirmation, so local games skip it.
       if(GlobalProperties.isMultiplayer)
	        SendSceneLoadedConfirmation();
    }

    private void MultiPlayerManager_onNetworkNextTurn(int turnID)
    {
        SetTurn(turnID);
    }

    /// <summary>
    /// Seeds SNLRandom with the seed from SendStartNetworkGame, resets the per-game lists and
    /// counters, and opens the network game screen. SetMyID runs last, after networkPlayers holds
    /// the final player set.
    /// </summary>
    private void MultiPlayerManager_onNetworkStartGame(int seed)
    {
        Debug.LogWarning("MultiPlayerManager_onNetworkStartGame");
	    isSceneLoading = true;
	    dissconnectedPlayersTurdID = new List<int>();
	    SNLRandom.SetSeed(seed);
	    networkPlayersSceneLoadedConfirmation = 0;
	    MainUIManager.instance.playerEditingScreen.GetComponent<PlayerNameScreen>().StartNetworkGame();
	    SetMyID();
    }

    private void MultiPlayerManager_onNetworkAllNameReceived(Dictionary<string, NetworkPlayerConfig> players)
    {
	    // Replaces the dictionary wholesale, so its key order, and with it every turn ID, comes
	    // from the sender.
	    networkPlayers  =   players;
	    RaiseOnNetworkPlayerUpdate();
    }


    private void MultiPlayerManager_onNetworkNameReceived(NetworkPlayerConfig player)
    {
	    Debug.Log("=========================Player Received......................");
	    // Dictionary.Add throws ArgumentException if this ID was already added, and then the
	    // broadcast below does not happen.
	    networkPlayers.Add(player.vieID,player);
        // Sends the whole dictionary as Json.NET JSON, so peers can replace their copy through the
        // all-names event.
        networkConnection.SendAllNetworkNames(JsonConvert.SerializeObject(networkPlayers));
	    RaiseOnNetworkPlayerUpdate();
    }

    /// <summary>
    /// Records the player as gone and removes their turn ID from the turn skip list. If that player
    /// held the current turn in a running game, the turn moves on: at once when all active players
    /// are ready, or after stopping the in-progress network dice roll and sending a turn over.
    /// Otherwise nothing else happens.
    /// </summary>
    public void RemoveDisconnectPlayerFromList(int playerTurdID)
    {
	    GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Remove(playerTurdID);
	    dissconnectedPlayersTurdID.Add(playerTurdID); 
	    if(isGameRunning)
	    {
		    if(currentTurnID == playerTurdID && IsReadyToPlay())
		    {
			    GameManager.Instance.turnGenrator();
		    }        
		    else if(currentTurnID == playerTurdID && DiceSwipeControl.Instance.isPerformingNetworkDice)
		    {
			    SendTurnOver();
			    DiceSwipeControl.Instance.StopAllNetworkCoroutines();
			    DiceSwipeControl.Instance.ResetDiceValues();
			    GameManager.Instance.turnGenrator();
		    }
	    }
    }

    /// <summary>
    /// Returns to the main menu and stops the session's running state and connection checks.
    /// </summary>
    public void OnWinMessageOkay()
    {
	    MainUIManager.instance.ResetGamePlay();
        MainUIManager.instance.OpenMainScreenTest();
        UIManager2.instance.GoToMainMenu();
	    isGameRunning = false;
        StopCheckingConnections();
	    readyToPlayPlayers = 0;
    }

    private void PhotonNetworkManager_onPhotonPlayerDisconnected(PhotonPlayer player)
    {

      
		 // Running game: if others remain, remove the leaver's turn as
		 // RemoveDisconnectPlayerFromList does; if only the local player is left, announce a win.
		 if(isGameRunning)
		 {
            if (PhotonNetwork.playerList.Length > 1)
            {
                List<string> keys = new List<string>(networkPlayers.Keys);
                // Keys were added as Photon player IDs in string form, so the ID is converted the
                // same way; a missing ID gives -1.
                int playerTurdID = keys.IndexOf(player.ID.ToString());
                GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Remove(playerTurdID);
                dissconnectedPlayersTurdID.Add(playerTurdID);
                if (currentTurnID == playerTurdID && IsReadyToPlay())
                {
                    GameManager.Instance.turnGenrator();
                }
                else if (currentTurnID == playerTurdID && DiceSwipeControl.Instance.isPerformingNetworkDice)
                {
                    SendTurnOver();
                    DiceSwipeControl.Instance.StopAllNetworkCoroutines();
                    DiceSwipeControl.Instance.ResetDiceValues();
                    GameManager.Instance.turnGenrator();
                }
            }
            else
            {
                MainUIManager.instance.messageView.ShowViewWithAction("Congratulations You won the game.", OnWinMessageOkay);
		     }
        }
		else if(isSceneLoading)
		{
            // During scene loading the leaver is only recorded, since no turn is in progress yet.
            List<string> keys = new List<string>(networkPlayers.Keys);
            int playerTurdID = keys.IndexOf(player.ID.ToString());
			dissconnectedPlayersTurdID.Add(playerTurdID);
		}
		else
		{
			// In the lobby, the leaver is dropped and the room search starts again.
			networkPlayers.Remove(player.ID.ToString());
			Debug.Log("Removing : "+player.ID.ToString());
			RaiseOnNetworkPlayerUpdate();
			RandomCreateJoinRoom.instance.StartNetworkGame();
        }
    }

    private void NodeNetworkManager_onPlayerDisconnected(string playerID)
    {
		 
		if(isGameRunning)
		{
            Debug.Log("NodeNetworkManager_onPlayerDisconnected "+ NodeNetworkManager.Instance.roomData.room.playerList.Count);

            // More than one player left in the room means the game goes on without the leaver.
            if (NodeNetworkManager.Instance.roomData.room.playerList.Count > 1)
            {
                List<string> keys = new List<string>(networkPlayers.Keys);
                int playerTurdID = keys.IndexOf(playerID);
                GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Remove(playerTurdID);
                dissconnectedPlayersTurdID.Add(playerTurdID);
                if (currentTurnID == playerTurdID && IsReadyToPlay())
                {
                    GameManager.Instance.turnGenrator();
                }
                else if (currentTurnID == playerTurdID && DiceSwipeControl.Instance.isPerformingNetworkDice)
                {
                    SendTurnOver();
                    DiceSwipeControl.Instance.StopAllNetworkCoroutines();
                    DiceSwipeControl.Instance.ResetDiceValues();
                    GameManager.Instance.turnGenrator();
                }
            }
            else
            {
                MainUIManager.instance.messageView.ShowViewWithAction("Congratulations you won the game. Opponent disconnected from the game.", OnWinMessageOkay);
                if(MultiPlayerManager.selectedRoom != -1)
                { 
                    // Rewards come from the selected room's properties. Gems use Unity's integer
                    // Random.Range, whose upper bound is exclusive, so the +1 makes winMaximumGems
                    // reachable.
                    DataManager.Instance.gameCoins += DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winAmount;
		            DataManager.Instance.gameXP += DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaxXP;
		            DataManager.Instance.userGems += Random.Range(DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMinimumGems,(DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaximumGems + 1));
                    DataManager.Instance.userTrophies += DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].winMaxTrophy + SNLRandom.Range(0,5);
                }
                // Leaves the Node room after granting rewards.
                NodeNetworkManager.Instance.LeaveRoom();
		     }
         }
		else if(isSceneLoading)
		{
            List<string> keys = new List<string>(networkPlayers.Keys);
            int playerTurdID = keys.IndexOf(playerID);
			dissconnectedPlayersTurdID.Add(playerTurdID);
		}
		else
		{
			// In the lobby phase this transport only logs the disconnect.
			Debug.Log("Error skipping this part : NodeNetworkManager_onPlayerDisconnected");
        }
    }

    private void NetworkManager_onNetworkPlayerDisConnected(NetworkPlayer player)
    {
		// Game and loading phases are handled alike here: peers are told the leaver's turn ID, and
		// then the same removal is applied locally.
		if(isGameRunning || isSceneLoading)
		{
            if (Network.connections.Length > 1)
            {
                List<string> keys = new List<string>(networkPlayers.Keys);
                networkConnection.SendDisconnectedPlayerId(keys.IndexOf(player.ToString()));
                RemoveDisconnectPlayerFromList(keys.IndexOf(player.ToString()));
            }
            else
            {
                MainUIManager.instance.messageView.ShowViewWithAction("Congratulations you won the game. Opponent disconnected from the game.", OnWinMessageOkay);
            }
        }
		else
		{
			// In the lobby, the leaver is dropped and a map of ID to player name is rebroadcast
			// with MiniJSON, rather than full configs.
			networkPlayers.Remove(player.ToString());
			Dictionary<string, string> playerNames = new Dictionary<string, string>();
			foreach(KeyValuePair<string, NetworkPlayerConfig> items in networkPlayers)
			{
				playerNames.Add(items.Key,items.Value.playerName);
			}
			networkConnection.SendAllNetworkNames(MiniJSON.Json.Serialize(playerNames));
	        RaiseOnNetworkPlayerUpdate();
        }
    }

    private void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info)
    {
       Debug.Log("Disconnected From server.....");
    }

    public void PhotonNetworkManager_onDisconnectedFromPhoton()
    {
    }

    private void NodeNetworkManager_onDisconnected()
    {
    }

    /// <summary>
    /// Ends the session and returns to the main menu, in the same order of steps as
    /// OnWinMessageOkay but without opening the main screen.
    /// </summary>
    void OnDissconnectMessageOk()
    {
        isGameRunning = false;
        readyToPlayPlayers = 0;
        StopCheckingConnections();
        MainUIManager.instance.ResetGamePlay();
        UIManager2.instance.GoToMainMenu();
    }


    /// <summary>
    /// Each Raise method checks for subscribers first, so raising an event with no listeners does
    /// nothing instead of throwing.
    /// </summary>
    public static  void RaiseOnNetworkPlayerTurnOver(int turnID)
	{
		if(onNetworkPlayerTurnOver != null)
			onNetworkPlayerTurnOver(turnID);
	}
    public static  void RaiseOnNetworkDiceData(DiceData data,float ping)
	{
		if(onNetworkDiceData != null)
			onNetworkDiceData(data,ping);
	}

	public static  void RaiseOnNetworkDiceCount(int diceCoubt, Vector3 diceAngle)
	{
		if(onNetworkDiceCount != null)
			onNetworkDiceCount(diceCoubt,diceAngle);
	}

	public static void RaiseOnNetworkDiceThrow(DiceThrowData dData)
	{
		if(onNetworkDiceThrow != null)
			onNetworkDiceThrow(dData);
	}

	public static void RaiseOnGammePlaySceneLoaded()
	{
		if(onGammePlaySceneLoaded != null)
			onGammePlaySceneLoaded();
	}

	public static  void RaiseOnNetworkPlayerUpdate()
	{
		if(onNetworkPlayerUpdate != null)
			onNetworkPlayerUpdate();
	}

	public static  void RaiseOnNetworkPlayerDetailReceived(NetworkPlayerConfig player)
	{
		if(onNetworkNameReceived != null)
			onNetworkNameReceived(player);
	}

	public static void RaiseOnNetworkAllNameReceived(Dictionary<string,NetworkPlayerConfig> players)
	{
		if(onNetworkAllNameReceived != null)
			onNetworkAllNameReceived(players);
	}

	public static void RaiseOnNetworkStartGame(int seed)
	{
		if(onNetworkStartGame != null)
			onNetworkStartGame(seed);
	}

	public static void RaiseOnNetworkNextTurn(int turnId)
	{
		if(onNetworkNextTurn != null)
			onNetworkNextTurn(turnId);
	}

	public void SendMyNetworkNames(NetworkPlayerConfig player)
	{
        Debug.Log("Sending My Detail");
        // Serialised with Json.NET, the same format used for the all-names broadcast.
        networkConnection.SendMyDetail(JsonConvert.SerializeObject(player));
	}

	public void SendStartNetworkGame()
	{
	    Debug.LogWarning("Start Network Game");
	    // Unity's integer Random.Range excludes its maximum, so the shared seed lies between 0 and
	    // 9999.
	    networkConnection.SendStartGame(Random.Range(0,10000));
	}

	public void SendAllNetworkNames()
	{
		
	}
	#endregion

	#region Photon Network Callbacks

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
 	 
	}

    private void NetworkManager_onNetworkServerInitialized()
    {
        // The host starts a fresh dictionary holding only itself, keyed by its Network.player
        // string.
        networkPlayers = new Dictionary<string, NetworkPlayerConfig>();
        networkPlayers.Add(Network.player.ToString(), new NetworkPlayerConfig
        {
            vieID = Network.player.ToString(),
            playerName = DataManager.Instance.userName,
            characterID = DataManager.Instance.selectedCharacterIndex
        });
        RaiseOnNetworkPlayerUpdate();
    }

    private void PhotonNetworkManager_onCreatedRoom()
	{
		networkPlayers = new Dictionary<string, NetworkPlayerConfig>();
		// The room creator adds itself keyed by its Photon ID; its name comes from PlayerPrefs,
		// falling back to "Guest".
		networkPlayers.Add(PhotonNetwork.player.ID.ToString(),new NetworkPlayerConfig{vieID = PhotonNetwork.player.ID+string.Empty,playerName =PlayerPrefs.GetString("ProfileName","Guest")});
		RaiseOnNetworkPlayerUpdate();
	}

    #endregion

    #region Network Manager

    /// <summary>
    /// Each cycle asks FirebaseManager for a connection check, waits until the request flag is
    /// cleared, and then waits one second. If the network has been unavailable for longer than
    /// realiableNetworkWaitTime, it calls the Photon disconnect handler and ends. The timer starts
    /// from the moment the loop begins.
    /// </summary>
    IEnumerator CheckForNetworkConnections()
    {
        timeSinceAvailable = Time.time;
        while(true)
        {
            FirebaseManager.Instance.CheckConnection();
            isConnectionCheckRequested = true;
            while (isConnectionCheckRequested)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1);
            if(totalNetworkTimeOfDisconnect > realiableNetworkWaitTime)
            {
                PhotonNetworkManager_onDisconnectedFromPhoton();
                yield break;
            }

        }
    }

    #endregion
}
/// <summary>
/// Serializable snapshot of dice state that is passed between peers through SendDiceData and
/// onNetworkDiceData. It uses CustomVector lists in place of Vector3.
/// </summary>
[System.Serializable]
public class DiceData
{
    public float takenTime;
    public List<CustomVector> poss;
    public List<CustomVector> angles;
    public List<CustomVector> possSecond;
    public List<CustomVector> anglesSecond;
    public bool isLastState;
    public int diceCount;
}
/// <summary>
/// Plain x, y, z fields that convert to and from Vector3; GetCustomVector gives the same result as
/// the constructor.
/// </summary>
[System.Serializable]
public struct CustomVector
{
    public float x;
    public float y;
    public float z;
    public CustomVector(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }
    public static Vector3 GetVector(CustomVector c)
    {
        return new Vector3(c.x, c.y, c.z);
    }
    public static CustomVector GetCustomVector(Vector3 v)
    {
        return new CustomVector { x = v.x, y = v.y, z = v.z };
    }
}
/// <summary>
/// Payload sent by SendSceneLoadedConfirmation; opponentInfo holds the same shape for the other
/// player's power upgrades.
/// </summary>
public class MultiplayerInformation
{
	public SNLPlayerInfo playerInfo;
	public List<PowerUpgradesState> powerUpgradeState;
}
