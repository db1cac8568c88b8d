/*
 * Drives the in-game HUD of a snakes-and-ladders board. While enabled it listens to GameManager,
 * PlayerControl and CoinsManager events, and on each turn-over it refreshes the six look-ahead
 * markers, highlights whose turn it is, and updates the resume snapshot held in
 * GlobalProperties.resumingGameState. SetGameState keeps that snapshot in memory during play, and
 * SaveGameState writes it to PlayerPrefs as JsonFx JSON when the app pauses in single-player.
 * Update shows the dice-roll instruction again after a 4 second idle. The file also runs the
 * power-info popup coroutines, passes speed-bar calls to SpeedTimerBar, and shows the skip button
 * when a snake or ladder is hit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections;

//------------------------------------------------------------------|
///
/// This script controls our gameplay view of the app and sets the correct turns for the player.
///
//--------------------------------------------------------------------|

public class GamePlayView : MonoBehaviour {

	/// <summary>
	/// Static event that any subscriber can use to cut an animation short; RaiseOnSkipAnimation and
	/// OnSkipFXAnimation both fire it, and the null check covers the case with no subscribers.
	/// </summary>
	public delegate void OnSkipAnimation();
	public static event OnSkipAnimation skipAnimation;

	public static void RaiseOnSkipAnimation() {
		if(skipAnimation != null) {
			skipAnimation();
		}
	}

    [Header("References")]
    //---------------------------Reference Objects
    public GameObject localMultiPlayer;									// local multiplayer gameObject
	public GameObject networkMultiPlayer;								// network multiplayer gameObject
	public Text informationText;										// text to show the current player's turn
	/// <summary>
	/// SetPlayersAccordingToMode replaces this with one of the two arrays below, so later reads go
	/// to whichever player set was last selected.
	/// </summary>
	public IndividualPLayer[] totalPlayers;								// array of players
	public IndividualPLayer[] totalMultiPlayers;						// array of multiplayers
	public IndividualPLayer[] totalNetworkMultiPlayers;					// array of multiplayers online
	public GameObject laddersInfoObj;									// game object to show snake and ladders information
	public GameObject snakesInfoObj;									// game object to show snake and ladders information
	public GameObject chestInfoObj;										// game object to show chest information
	public Text ladderInfoValueText;									// text to show snake and ladders information
	public Text snakesInfoValueText;									// text to show snake and ladders information
	public Text chestInfoValueText;										// text to show chests information
	public GameObject gameSpeedButton;									// button to change the game speed
	public Text gameSpeedText;											// speed text on the button
	public GameObject diceHelperGO;										// gameobject to show for first time tutorial
	public GameObject diceRollInstructionGO;							// gameobject to show how to rollout the dice
	public Text powerText;												// power text on the gameplay screen
	public Text powerNameText;											// text to be displayed when a player has acquired new power
	public Text powerDescText;											// text to be displayed when a player has acquired new power
	public RectTransform powerInfoRectTransform;						// reference to rect transform to transform pivot
	public AnimationCurve powerInfoCurve;								// curve to transform pivot
	public AnimationCurve powerNamePosCurve;							// curve to transform pivot	
	public Camera uiCam;												// our canvas camera
	public RectTransform canvasRectTrans;								// our canvas rect transform
	public GameObject go;												// a temp gameobject for calculating some logic first time
	public GameObject skipButton;										// the skip button gameobject
	public GameObject openChestGO;										// the open magical chest button
	public SpeedTimerBar speedBar;										// the speed border timer bar
	public Text loadedLevelText;										// the level number in which we are playing
    public Text[] snlMarkerTexts;                                       // score text similar to snakes and ladders
    public Image[] snlMarkerImages;                                     // snl markers images
    public Sprite[] snlImages;                                          // array of snl images
    public Text inGameCoinsText;                                        // coins collected text in hud  
    public Text earnedCoinsText;                                        // earned coins text during play  
    //---------------------------Reference Objects

    //---------------------------Player Variables
    int currentPlayerId;												// current player id
	/// <summary>
	/// Holds 1-based player ids that GetCurrentPlayerId searches; OnEnable clears it.
	/// </summary>
	public List<int> sortedPlayerIDs = new List<int>();					// our players for in game
    [HideInInspector]
	internal float timeToShowDiceInstruction;							// how much time to wait before showing dice instruction
    [HideInInspector]
	internal bool showDiceInstruction;									// are we showing dice instruction yet
    /// <summary>
    /// Cached in Start from powerNameText and powerDescText, so ShowPowerInfo must not run before
    /// Start.
    /// </summary>
    public RectTransform powerNameRectTrans;
    public CanvasGroup powerDescCanvasGroup;
    //---------------------------Player Variables

    public int CurrentStairsPos {
		// Stair of GameManager's current player; the marker scans and offset strings count from
		// this position.
		get {
			return GameManager.Instance.currentPlayer.currentStairPosition;
		}
	}	

	void Start() {
        powerNameRectTrans = powerNameText.GetComponent<RectTransform>();
        powerDescCanvasGroup = powerDescText.GetComponent<CanvasGroup>();
        // Invoke looks the method up by its string name, so renaming VisualizeCurrentPlayerTurn
        // breaks this 2 second delayed highlight without a compile error.
        Invoke("VisualizeCurrentPlayerTurn", 2f);
        ToggleOpenChestOnBoard(true);
	}
	
	/// <summary>
	/// Handler for PlayerControl.myTurnOver. It hides the skip button, redraws the markers for the
	/// new current player, clears the power text, updates the resume snapshot and then moves the
	/// turn highlight.
	/// </summary>
	void OnPlayerTurnOver() {

		skipButton.SetActive(false);

		SetSnakesAndLaddersInfo();

		SetPowerText(string.Empty);

        SetGameState();
        VisualizeCurrentPlayerTurn();
		// The open-chest button comes back only for a player that holds no power; OpenChestOnBoard
		// hid it.
		if(!GameManager.Instance.currentPlayer.HasPower()) { ToggleOpenChestOnBoard(true); }

		// Hides the dice count of the entry before turnCounter and wraps to the last player at
		// zero. With 3 players and turnCounter 0, index 2 is hidden; with turnCounter 2, index 1.
		if(GameManager.Instance.turnCounter == 0) {
			totalMultiPlayers[GameManager.Instance.Players.Count-1].multiplayerDiceCount.gameObject.SetActive(false);
		} else {
			totalMultiPlayers[GameManager.Instance.turnCounter-1].multiplayerDiceCount.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// The subscriptions here are paired with the removals in OnDisable. The UI reset that follows
	/// shows the first player's name through SetInformationText(0).
	/// </summary>
	void OnEnable() {

		GameManager.configureBoard += OnConfigureBoard;

		sortedPlayerIDs.Clear();

		SetPlayersUI();

		SetSnakesAndLaddersInfo();

		SetInformationText(0);
		
		PlayerControl.myTurnOver += OnPlayerTurnOver;

		PlayerControl.snakeAtThisPos += PlayerControl_snakeAtThisPos;

		PlayerControl.ladderAtThisPos += PlayerControl_ladderAtThisPos;

        CoinsManager.inGameCoinsEarned += CoinsManager_inGameCoinsEarned;

        Singleton<AnalyticsManager>.Instance.LogScreen("GamePlayScreen");

        // Multiplayer has no skip or speed control and starts the coin counter at zero;
        // single-player hides the whole coin HUD through its parent.
        if (GlobalProperties.isMultiplayer) {
			skipButton.SetActive(false);
			gameSpeedButton.SetActive(false);
			inGameCoinsText.text = "0";
		} else {
			inGameCoinsText.transform.parent.gameObject.SetActive(false);
		}

		// A diceInstructionStatus of 0 marks the first game, and the instruction shows only when
		// it is this device's turn; setting it to 1 sends later enables to the else branch.
		if (DataManager.Instance.diceInstructionStatus == 0 && MultiPlayerManager.Instance.IsMyTurn()) {
			EnableDiceInstruction();

			// first time enable
			DataManager.Instance.diceInstructionStatus = 1;
		} else {
			DisableDiceInstruction();
		}
		
		// Delays the level-number label by 1 second, again by method name string.
		Invoke("InvokeAfterStart", 1f);
		
	}

	/// <summary>
	/// The events are static, so without these removals they would keep calling this view after it
	/// is disabled.
	/// </summary>
	void OnDisable() {

		GameManager.configureBoard -= OnConfigureBoard;
		
		PlayerControl.myTurnOver -= OnPlayerTurnOver;

		PlayerControl.snakeAtThisPos -= PlayerControl_snakeAtThisPos;

		PlayerControl.ladderAtThisPos -= PlayerControl_ladderAtThisPos;
        CoinsManager.inGameCoinsEarned -= CoinsManager_inGameCoinsEarned;

        UIManager2.instance.scoreEffectPanel.gameObject.SetActive(false);
	}



	/// <summary>
	/// Each frame either shows the instruction after the 4 second wait or hides it whenever it is
	/// not armed or not this device's turn, then checks the back key.
	/// </summary>
	void Update() {

		// if our dice instruction needs to be shown again
		if(showDiceInstruction && MultiPlayerManager.Instance.IsMyTurn()) {
			if(Time.time - timeToShowDiceInstruction > 4f) {
				EnableDiceInstruction();
			}
		} else {
			DisableDiceInstruction();
		}

		HandleAndroidBackButton();

	}
    

    /// <summary>
    /// On pause a single-player game is written to PlayerPrefs; on resume the key is deleted. A
    /// saved game therefore stays stored only if the app never comes back from the pause.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (!GlobalProperties.isMultiplayer)
            {
                SaveGameState();
            }
        }
        else
        {
            PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
        }
    }
    /// <summary>
    /// Shows SandLGenration's pattern number as the level label.
    /// </summary>
    public void InvokeAfterStart() {
		loadedLevelText.text = SandLGenration.Instance.parttenNo.ToString();
	}
    /// <summary>
    /// Shows the latest gain as "+N C" and the running total from DataManager.
    /// </summary>
    public void CoinsManager_inGameCoinsEarned(int earnedCoins,int playerId) {
        earnedCoinsText.text = "+"+earnedCoins+" C";
        inGameCoinsText.text =DataManager.Instance.inGameCollectedCoins.ToString();
        earnedCoinsText.gameObject.SetActive(true);
    }
    /// <summary>
    /// playerId is used directly as an index into totalMultiPlayers.
    /// </summary>
    public void SetMultiPlayerDiceCount(int playerId, int diceCount) {
		totalMultiPlayers[playerId].SetMultiplayerDiceCount(diceCount);
	}

	/// <summary>
	/// Each call overwrites informationText, so once the loop ends the text names the last player
	/// index.
	/// </summary>
	public void SetInitialData()
	{
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			SetInformationText(i);
		}
	}

	/// <summary>
	/// Highlights the entry whose index equals GameManager.turnCounter. Only the first
	/// Players.Count entries are touched, so totalMultiPlayers must be at least that long.
	/// </summary>
	public void VisualizeCurrentPlayerTurn()
	{
		for(int i = 0; i < GameManager.Instance.Players.Count; i++) {
			if(i == GameManager.Instance.turnCounter) {
				totalMultiPlayers[i].SetTurn(true);
			} else {
				totalMultiPlayers[i].SetTurn(false);
			}
		}
	}

	/// <summary>
	/// Redraws the markers, then moves the highlight, for callers that change the board outside a
	/// normal turn-over.
	/// </summary>
	public void UpdatePlayerBoardInfo()
	{
		SetSnakesAndLaddersInfo();
		VisualizeCurrentPlayerTurn();
	}

	/// <summary>
	/// Same as VisualizeCurrentPlayerTurn but with a caller-given index; a turn outside 0..Count-1
	/// switches every highlight off.
	/// </summary>
	public void VisualizeCurrentPlayerTurnManualy(int turn)
	{
		for(int i = 0; i < GameManager.Instance.Players.Count; i++) {
			if(i == turn) {
				totalMultiPlayers[i].SetTurn(true);
			} else {
				totalMultiPlayers[i].SetTurn(false);
			}
		}
	}

	/// <summary>
	/// Multiplayer is never saved. When SetGameState has already built a snapshot it is written as
	/// is; otherwise a fresh one is built the same way SetGameState does and is both stored in
	/// GlobalProperties and serialized.
	/// </summary>
	public void SaveGameState() {

        if (GlobalProperties.isMultiplayer)
        {
            return;
        }


        if (GlobalProperties.resumingGameState != null)
        {
            
            PlayerPrefs.SetString(GlobalProperties.PlayerGameDataKey, JsonFx.Json.JsonWriter.Serialize(GlobalProperties.resumingGameState));
            Debug.Log("saved game data for resuming..");
            return;
        }
        

        GameStateConfig gameSetup = new GameStateConfig();
		gameSetup.players = new List<PlayerInfoConfig>();

        List<PlayerControl> myPlayers = new List<PlayerControl>();

		foreach(GameObject player in GameManager.Instance.Players) {
			myPlayers.Add(player.GetComponent<PlayerControl>());
		}
		
		int cnt = 0;
		foreach(PlayerControl player in myPlayers) {
			// Pairs each GameManager player with the character at the same index in
			// PlayerManager.playerCharacters, so that list must have at least as many entries as
			// there are players.
			gameSetup.players.Add(new PlayerInfoConfig(player.gameObject.name, PlayerManager.instance.playerCharacters[cnt++], player.currentStairPosition));
		}

		gameSetup.currentPlayerTurn = GameManager.Instance.turnCounter;
		gameSetup.isAi = GlobalProperties.isOnePlayerAI;
		gameSetup.resumeGameBoardIndex = SandLGenration.Instance.parttenNo;
		gameSetup.chestTemplate = GameManager.Instance.chestPowerDataTemplate;

		GlobalProperties.resumingGameState = gameSetup;
		PlayerPrefs.SetString(GlobalProperties.PlayerGameDataKey, JsonWriter.Serialize(GlobalProperties.resumingGameState));

	}
    

    /// <summary>
    /// The first call in single-player builds the snapshot in memory only. Later calls update just
    /// stair positions, chest template and turn, matching players by index, so player count and
    /// order must not change after the first call.
    /// </summary>
    public void SetGameState() {

		if(GlobalProperties.isMultiplayer) return;
		
		// save the resuming game state always on play, if the savedData is empty...
		if(GlobalProperties.resumingGameState == null) {
			GameStateConfig gameSetup = new GameStateConfig();
			gameSetup.players = new List<PlayerInfoConfig>();

			List<PlayerControl> myPlayers = new List<PlayerControl>();

			foreach(GameObject player in GameManager.Instance.Players) {
				myPlayers.Add(player.GetComponent<PlayerControl>());
			}
			
			int cnt = 0;
			foreach(PlayerControl player in myPlayers) {
				gameSetup.players.Add(new PlayerInfoConfig(player.gameObject.name, PlayerManager.instance.playerCharacters[cnt++], player.currentStairPosition));
			}

			gameSetup.currentPlayerTurn = GameManager.Instance.turnCounter;
			gameSetup.isAi = GlobalProperties.isOnePlayerAI;
			gameSetup.resumeGameBoardIndex = SandLGenration.Instance.parttenNo;
			gameSetup.chestTemplate = GameManager.Instance.chestPowerDataTemplate;

			GlobalProperties.resumingGameState = gameSetup;
            return;
		}

		// period isaving once during play...     
		for (int i = 0; i < GlobalProperties.resumingGameState.players.Count; i++) {
			GlobalProperties.resumingGameState.players[i].currentStairPosition = GameManager.Instance.Players[i].GetComponent<PlayerControl>().currentStairPosition;
		}
		GlobalProperties.resumingGameState.chestTemplate = GameManager.Instance.chestPowerDataTemplate;
		GlobalProperties.resumingGameState.currentPlayerTurn = GameManager.Instance.turnCounter;

	}

	/// <summary>
	/// Sets canOpen to the inverse of isOpen: passing true sets false, passing false sets true.
	/// </summary>
	public void ShowPlayerInformation(Animator animatorToPlay, bool isOpen) {
		animatorToPlay.SetBool("canOpen", !isOpen);
	}

	/// <summary>
	/// Pushes each GameManager player's stair into the totalPlayers entry with the same index.
	/// </summary>
	public void UpdateAllPlayerStairInfo() {
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			totalPlayers[i].SetPlayerPosition(GameManager.Instance.Players[i].GetComponent<PlayerControl>().currentStairPosition);
		}
	}

	public void SetCurrentStairStatus(int id, int currentStair) {
		// Keeps the stair within 0..totalGameplayStair; with a total of 100, 104 becomes 100 and
		// -2 becomes 0.
		currentStair = Mathf.Clamp(currentStair, 0, GlobalProperties.totalGameplayStair);
		totalPlayers[id].SetPlayerPosition(currentStair);
	}

	public void OnSkipFXAnimation() {
		if(skipAnimation != null) {
			skipAnimation();
		}
	}

	/// <summary>
	/// Switches both the visible container and the totalPlayers alias, so every later totalPlayers
	/// use depends on the last call here.
	/// </summary>
	public void SetPlayersAccordingToMode(bool isNetworkMultiPlayerSelected) {
		// all interactable and readonly values manipualtions take place in individual 
		if(isNetworkMultiPlayerSelected) {
			totalPlayers = totalNetworkMultiPlayers;
			networkMultiPlayer.SetActive(true);
			localMultiPlayer.SetActive(false);
		} else {
			networkMultiPlayer.SetActive(false);
			localMultiPlayer.SetActive(true);
			totalPlayers = totalMultiPlayers;
		}
	}

	/// <summary>
	/// Maps the turn to a UI slot through GetCurrentPlayerId.
	/// </summary>
	public void SetPlayerStatus(int currentPlayerId) {	
		totalPlayers[GetCurrentPlayerId(currentPlayerId)].SetPlayerIncrementDecrementValue();
	}

	/// <summary>
	/// A negative turn clears the label; otherwise it shows the player's name with "'s Turn".
	/// </summary>
	public void SetInformationText(int currentTurn) {
		if(currentTurn >= 0) {
			informationText.text = totalPlayers[currentTurn].playerName.text + "'s Turn";
		} else {
			informationText.text = string.Empty;
		}
	}

	/// <summary>
	/// GameManager.SetGameSpeed toggles the speed and returns a value; 0 shows "2X", and any other
	/// value shows "1X".
	/// </summary>
	public void OnGameSpeedClick() {
		int value = GameManager.Instance.SetGameSpeed();
		if(value == 0) {
			gameSpeedText.text = "2X";
		} else {
			gameSpeedText.text = "1X";
		}
	}

	public void SetPowerText(string text) {
		powerText.text = text;
    }

    /// <summary>
    /// Skipped in multiplayer. The description starts fully transparent so that OpenPowerInfo can
    /// fade it in. Both coroutines start together, so ClosePowerInfo's timer runs alongside the
    /// opening animation.
    /// </summary>
    public void ShowPowerInfo(string powerName, string powerDesc, Vector3 worldSpacePos, Color instructionsColor)
    {

        if (GlobalProperties.isMultiplayer) return;
        powerDescCanvasGroup.alpha = 0;
        powerNameText.text = powerName;
        powerDescText.text = powerDesc;
        powerNameText.color = instructionsColor;
        powerDescText.color = instructionsColor;
        StartCoroutine(OpenPowerInfo(worldSpacePos));
        StartCoroutine(ClosePowerInfo());
    }

    /// <summary>
    /// In single-player a ladder hit shows the skip button; OnPlayerTurnOver hides it again.
    /// </summary>
    void PlayerControl_ladderAtThisPos() {
		if(!GlobalProperties.isMultiplayer) {
			skipButton.SetActive(true);
		}
	}

	void PlayerControl_snakeAtThisPos() {
		if(!GlobalProperties.isMultiplayer) {
			skipButton.SetActive(true);
		}
	}

	/// <summary>
	/// Unity reports the Android back key as Escape. The pause runs only on the gameplay screen and
	/// only while the pause screen is not already open, so repeated presses do not pause twice.
	/// </summary>
	void HandleAndroidBackButton() {
		if(Input.GetKeyDown(KeyCode.Escape)) {			
			if(UIManager2.instance.currentScreen == UIScreens.GameplayScreen && !UIManager2.instance.pauseGameScreen.activeSelf) {
				UIManager2.instance.PauseGame();
				SoundManager.soundInstance.PlayPrevClick();
			}
		}
	}

	/// <summary>
	/// Returns the index of the first entry equal to currentTurn + 1. With [2,1,3] and turn 0 it
	/// looks for 1 and returns 1; with no match it returns sortedPlayerIDs.Count.
	/// </summary>
	int GetCurrentPlayerId(int currentTurn)	{
		int i = 0;
		for(; i < sortedPlayerIDs.Count; i++) {
			if(sortedPlayerIDs[i] == (currentTurn + 1)) {
				break;
			}
		}
		return i;
	}

	/// <summary>
	/// Hides every slot in the current totalPlayers array before ordering the ids.
	/// </summary>
	void SetPlayersUI()	{	
		for (int i = 0; i < totalPlayers.Length; i++) {
			totalPlayers[i].gameObject.SetActive (false);
		}
		SortPlayerIds();
	}

	void SortPlayerIds() {
	}


	public void SetSnakesAndLaddersInfo()	{

        string dummyLaddersInfo = string.Empty;
        string dummySnakesInfo = string.Empty;
        string dummyChestsInfo = string.Empty;

        // The player looks forward unless its id is in the chest template's reversePlayList, in
        // which case the markers scan the stairs behind it.
        bool positive = !GameManager.Instance.chestPowerDataTemplate.reversePlayList.Exists(i => i.playerId == GameManager.Instance.currentPlayer.playerId);
        SetNewSNLMarkers(positive);

		// Shows the dice helper, rearms the instruction timer and hides the instruction, so Update
		// shows it again after 4 seconds.
		diceHelperGO.SetActive(true);
		ResetDiceInstruction();
		DisableDiceInstruction();
    }

    /********* SNL Score *********/

    void SetNewSNLMarkers(bool positive)
    {
        // One slot per scanned stair; the counter grows whether or not anything is found, so slot
        // k always stands for the stair k+1 steps away.
        int snlCounter = 0;

        // Resets all six slots to the default sprite before scanning; the marker arrays need at
        // least six entries and snlImages at least four.
        for (int i = 0; i < 6; i++)
        {
            snlMarkerTexts[i].color = new Color(236f / 255, 198f / 255, 36f / 255, 255f);
            snlMarkerImages[i].sprite = snlImages[3];
            snlMarkerImages[i].color = new Color(256, 256, 256, 0);
        }

        if (positive)
        {
            // Scans forward from one stair ahead to six ahead, capped at the last stair. At 97
            // with 100 stairs it checks 98 to 100 in slots 0 to 2, and slots 3 to 5 keep the reset
            // look. The checks run in the order ladder, snake, chest, so only the first match
            // colors a slot.
            for (int j = CurrentStairsPos + 1; j <= Mathf.Clamp(CurrentStairsPos + 6, 0, GlobalProperties.totalGameplayStair); j++)
            {
                if (SandLGenration.Instance.CheckForLadderPostion(j) > 0)
                {
                    snlMarkerTexts[snlCounter].color = Color.green;
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[1];
                    snlMarkerImages[snlCounter].color = Color.green;
                }
                else if (SandLGenration.Instance.CheckForSnakePostion(j) > 0)
                {
                    snlMarkerTexts[snlCounter].color = Color.red;
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[0];
                    snlMarkerImages[snlCounter].color = Color.red;
                }
                else if (MagicalChestGenerator.Instance.IsMagicalChestAtPosition(j))
                {
                    snlMarkerTexts[snlCounter].color = new Color(188f / 255, 0, 255);
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[2];
                    snlMarkerImages[snlCounter].color = Color.white;
                }
                snlCounter++;
            }
        }
        else
        {
            // Scans backward from one stair behind to six behind, never below stair 1. At 4 it
            // checks 3, 2 and 1 in slots 0 to 2.
            for (int j = Mathf.Clamp(CurrentStairsPos - 1, 1, GlobalProperties.totalGameplayStair); j >= Mathf.Clamp(CurrentStairsPos - 6, 1, GlobalProperties.totalGameplayStair); j--)
            {
                if (SandLGenration.Instance.CheckForLadderPostion(j) > 0)
                {
                    snlMarkerTexts[snlCounter].color = Color.green;
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[1];
                    snlMarkerImages[snlCounter].color = Color.green;
                }
                else if (SandLGenration.Instance.CheckForSnakePostion(j) > 0)
                {
                    snlMarkerTexts[snlCounter].color = Color.red;
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[0];
                    snlMarkerImages[snlCounter].color = Color.red;
                }
                else if (MagicalChestGenerator.Instance.IsMagicalChestAtPosition(j))
                {
                    snlMarkerTexts[snlCounter].color = new Color(188f / 255, 0, 255);
                    snlMarkerTexts[snlCounter].gameObject.SetActive(true);
                    snlMarkerImages[snlCounter].sprite = snlImages[2];
                    snlMarkerImages[snlCounter].color = Color.white;
                }
                snlCounter++;
            }
        }
    }


    /// <summary>
    /// Builds comma-separated step offsets for each kind, counting from 1 and using the same scan
    /// and priority as the markers. Ladders at 2 and 5 steps ahead give "+2,+5", or "-2,-5" when
    /// looking back.
    /// </summary>
    void SetPositiveNagetiveSnakesAndLaddersInfo(out string laddersValue, out string snakesValue, out string chestsValue, bool possitive) {

		laddersValue = string.Empty;
		snakesValue = string.Empty;
		chestsValue = string.Empty;

		string sign = "+";
		int cnt = 1;
		if(!possitive) {
			sign = "-";
		}

		if(possitive) {
            for (int j = CurrentStairsPos + 1; j <= Mathf.Clamp(CurrentStairsPos + 6, 0, GlobalProperties.totalGameplayStair); j++) {
                if (SandLGenration.Instance.CheckForLadderPostion(j) > 0)
                {
                    laddersValue += sign + cnt + ",";
                }
                else if (SandLGenration.Instance.CheckForSnakePostion(j) > 0)
                {
                    snakesValue += sign + cnt + ",";
                }
                else if (MagicalChestGenerator.Instance.IsMagicalChestAtPosition(j))
                {
                    chestsValue += sign + cnt + ",";
                }
                cnt++;
			}
		} else {
            for (int j = Mathf.Clamp(CurrentStairsPos - 1, 1, GlobalProperties.totalGameplayStair); j >= Mathf.Clamp(CurrentStairsPos - 6, 1, GlobalProperties.totalGameplayStair); j--) {
				if (SandLGenration.Instance.CheckForLadderPostion(j) > 0) {
					laddersValue += sign + cnt + ",";
				} else if (SandLGenration.Instance.CheckForSnakePostion(j) > 0) {
					snakesValue += sign + cnt + ",";
				} else if (MagicalChestGenerator.Instance.IsMagicalChestAtPosition(j)) {
					chestsValue += sign + cnt + ",";
				}
				cnt++;
			}
		}

		// Drops the trailing comma left by the loop; empty strings stay empty.
		if(laddersValue != string.Empty) { laddersValue = laddersValue.Substring(0, laddersValue.Length - 1); }
		if(snakesValue != string.Empty) { snakesValue = snakesValue.Substring(0, snakesValue.Length - 1); }
		if(chestsValue != string.Empty) { chestsValue = chestsValue.Substring(0, chestsValue.Length - 1); }
    }

	/// <summary>
	/// An empty value hides the ladders panel; any other value shows it with that text. The next
	/// two methods follow the same rule.
	/// </summary>
	void SetLaddersInfo(string laddersValue) {
		if(laddersValue != string.Empty) {
			laddersInfoObj.SetActive(true);
			ladderInfoValueText.text = laddersValue;
		} else {
			laddersInfoObj.SetActive(false);
		}

	}

	void SetSnakesInfo(string snakesValue) {
		if(snakesValue != string.Empty) {
			snakesInfoObj.SetActive(true);
			snakesInfoValueText.text = snakesValue;
		} else {
			snakesInfoObj.SetActive(false);
		}
	}

	void SetChestsInfo(string chestValue) {
		if(chestValue != string.Empty) {
			chestInfoObj.SetActive(true);
			chestInfoValueText.text = chestValue;
		} else {
			chestInfoObj.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the dice helper and clears DiceSwipeControl's three helper flags. It hides the dice
	/// counts of entries below turnCounter, then hides all three info panels.
	/// </summary>
	public void DisableInfo() {
		diceHelperGO.SetActive(false);
		DiceSwipeControl.Instance.isDiceHelperDown = false;
		DiceSwipeControl.Instance.isDiceHelperDrag = false;
		DiceSwipeControl.Instance.isDiceHelperUp = false;

		for (int i = 0; i < GameManager.Instance.turnCounter; i++) {
			totalMultiPlayers[i].multiplayerDiceCount.gameObject.SetActive(false);
		}

		laddersInfoObj.SetActive(false);
		snakesInfoObj.SetActive(false);
		chestInfoObj.SetActive(false);
	}

	public void EnableDiceInstruction() {
		diceRollInstructionGO.SetActive(true);
	}

	public void DisableDiceInstruction() {
		diceRollInstructionGO.SetActive(false);
	}

	/// <summary>
	/// Arms Update's delayed instruction display from the current time.
	/// </summary>
	public void ResetDiceInstruction() {
		showDiceInstruction = true;
		timeToShowDiceInstruction = Time.time;
    }

	/// <summary>
	/// Asks ChestManager to open the chest, then hides the button until a turn-over finds a player
	/// without power.
	/// </summary>
	public void OpenChestOnBoard() {
		ChestManager.Instance.OpenChestOnBoardManual();
		ToggleOpenChestOnBoard(false);
	}

	public void ToggleOpenChestOnBoard(bool state) {
		openChestGO.SetActive(state);
	}

	/// <summary>
	/// Shows the multiplier notice once if the player's id appears in the template's multiplier
	/// list; the break stops at the first match.
	/// </summary>
	void SetInstructionForDiceMultiplier(int playerId) {
		for (int i = 0; i < GameManager.Instance.chestPowerDataTemplate.playersDiceValMultipliers.Count; i++) {
			if(GameManager.Instance.chestPowerDataTemplate.playersDiceValMultipliers[i].playerId.Equals(playerId)) {
				SetPowerText("You have dice value multiplier power in this turn");
				break;
			}
		}
	}

	/// <summary>
	/// Clearing first means the power text stays set only when the new player holds a dice
	/// multiplier.
	/// </summary>
	void OnConfigureBoard(PlayerControl player) {
		SetPowerText(string.Empty);
		SetInstructionForDiceMultiplier(player.playerId);
	}


	/// <summary>
	/// The next four methods pass straight through to SpeedTimerBar.
	/// </summary>
	public void EnableSpeedTimerBar() {
		speedBar.ActivateSpeedBar();
	}

	public void DisableSpeedTimerBar() {
		speedBar.DeactivateSpeedBar();
	}

	public void SetSpeedTimerValue(float value) {
		speedBar.SetValue(value);
	}

	public void EnableSpeedBorder() {
		speedBar.ActivateSpeedBorder();
    }

    /// <summary>
    /// Runs in three phases. The first moves the panel pivot from (1,0) to (0,0) over about 0.2 s
    /// at rate 5. The second moves the name from the tile to a point above the halfway mark over
    /// about 0.5 s at rate 2 while it grows to 2.5x. The third settles it onto its home parent at
    /// 1x while the description fades in.
    /// </summary>
    IEnumerator OpenPowerInfo(Vector3 worldSpacePos)
    {

        float i = 0;
        float rate = 5f;

        // Projects the world point through the main camera to screen space, then through the UI
        // camera into canvas world space.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldSpacePos);
        Vector2 fromPos = uiCam.ScreenToWorldPoint(screenPos);
        Vector2 fromPivot = new Vector2(1, 0);
        Vector2 toPivot = new Vector2(0, 0);
        // The home parent is saved before reparenting so the name can be put back at the end.
        Transform nameParent = powerNameRectTrans.parent;

        powerNameRectTrans.localScale = Vector2.zero;
        // The name is moved under this view for the flight; SetParent keeps its world position by
        // default.
        powerNameRectTrans.SetParent(transform);
        powerNameRectTrans.position = fromPos;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            powerInfoRectTransform.pivot = Vector2.Lerp(fromPivot, toPivot, powerInfoCurve.Evaluate(i));
            yield return null;
        }
        Vector2 midPoint = (fromPos + (Vector2)nameParent.position) * 0.5f;
        midPoint.y += 2f;
        i = 0f;
        rate = 2f;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            powerNameRectTrans.position = Vector2.Lerp(fromPos, midPoint, powerNamePosCurve.Evaluate(i));
            powerNameRectTrans.localScale =Vector2.Lerp(Vector2.zero,Vector2.one*2.5f, powerNamePosCurve.Evaluate(i));
            yield return null;
        }
        i = 0;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            // The third phase evaluates the curve at i + 1 and subtracts 1, using the curve's
            // section between 1 and 2 as a 0..1 blend.
            powerNameRectTrans.position = Vector2.Lerp(midPoint, nameParent.position, powerNamePosCurve.Evaluate(i + 1f) - 1);
            powerNameRectTrans.localScale = Vector2.Lerp(Vector2.one * 2.5f, Vector2.one, powerNamePosCurve.Evaluate(i + 1f) - 1);

            powerDescCanvasGroup.alpha = Mathf.Lerp(0,1, powerNamePosCurve.Evaluate(i + 1f) - 1);
            yield return null;
        }

        powerNameRectTrans.SetParent(nameParent); 
    }

    /// <summary>
    /// After GlobalProperties.powerDisplayTime seconds it puts the pivot back at (1,0), the start
    /// value of OpenPowerInfo's first phase.
    /// </summary>
    IEnumerator ClosePowerInfo()
    {

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        powerInfoRectTransform.pivot = new Vector2(1, 0);
        
    }

}
