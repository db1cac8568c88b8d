/*
 * Runs a turn-based board game in a Unity scene. It spawns the player characters, tracks whose
 * turn it is in turnCounter, and turns each dice result into a move that it broadcasts through the
 * static movePlayerTowards event. A roll goes through SetDiceCount, which applies pending chest
 * powers held in chestPowerDataTemplate, then through WaitForSomeTimeToMove and MovePlayer. When a
 * player raises myTurnOver, TurnOver either ends the game on the final stair or advances the turn,
 * restores the dice camera and reconfigures the board. Game speed is applied through
 * Time.timeScale from the gameSpeeds array, and in the fake-multiplayer mode a coroutine timer
 * bounds each turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class GameManager : MonoBehaviour {

    //Events
    public delegate void InitializeWayPoint(Transform stair);
    public delegate void ConfigureDiceBoard(PlayerControl player);
    public delegate void MovePlayerTowards(int movementThresh, int playerId);
    public delegate void OnGameFinish(PlayerControl player);
    /// <summary>
    /// Raised by MovePlayer with the step count and the turn index, and by ClimbNextStairTower with
    /// the distance to the next ladder stair.
    /// </summary>
    public static event MovePlayerTowards movePlayerTowards;
    /// <summary>
    /// Raised with the stairs transform once the characters have been spawned.
    /// </summary>
    public static event InitializeWayPoint initializeWaypointToAllCharacter;
    /// <summary>
    /// Raised with the current player after spawning, after a resume, and at the end of every turn
    /// that does not finish the game.
    /// </summary>
    public static event ConfigureDiceBoard configureBoard;
    public static event OnGameFinish gameFinish;
    //GAME STATUS
    public static GameManager Instance;
    public GameObject Boy;
    public List<GameObject> Players;
    public GameStatus gameState = GameStatus.UIMode;
    public bool isWalking = false;
    public GameObject stairs;
    public GameObject temporaryParent;
    public SandLGenration sAndLObject;
    public Transform winingPosEntry;
    public Transform winingPos;
    public bool isFinished = false;
	/// <summary>
	/// Index into Players of the player whose turn it is. turnGenrator and GenerateNewTurn wrap it
	/// back to 0 after the last player.
	/// </summary>
	public int turnCounter {
		get { return tc; }
		set { tc = value; }
	}
	private int tc = 0;
    public bool shake = false;
    public Transform dust;
    public Transform characterPlacement;
    public Transform leftFootIkTarget;
    public Transform rightFootIKTarget;
    public bool gameStart = false;
    [Header("Speed Increase Header")]
    [Space(10)]
    public float[] speedIncreaseSequence = new float[] {2.5f, 1.5f, 1f};
    public float maxAllowedSpeed = 5f;
    public float speedIncreaseThreshhold = 1f;
    public GameObject DicePlayEnviorment;
    public GamePlayEnvironments currentSelectedEnvironmnt;
    public Camera diceViewCamera;
    /// <summary>
    /// Values written to Time.timeScale. Index 0 is the speed used at the start of each networked
    /// turn, and SetGameSpeed cycles through the rest.
    /// </summary>
    public float[] gameSpeeds;
    /// <summary>
    /// Set when a dice subtraction would push the step count below zero, so the move is made
    /// backwards by the absolute value.
    /// </summary>
    public bool isReversePlay = false;
    /// <summary>
    /// Number of stairs the current player will move, after chest powers have been applied to the
    /// raw roll.
    /// </summary>
    internal int currentDiceCount = 0;
    internal bool isFadeViewActivated = false;
    public PlayerControl currentPlayer;
    [SerializeField]
    internal ChestPowersDataTemplate chestPowerDataTemplate;
    /// <summary>
    /// The null check lets the call be made safely when nothing has subscribed to gameFinish.
    /// </summary>
    public static void RaiseOnGameFinish(PlayerControl player)
    {
        if (gameFinish != null)
            gameFinish(player);
    }
    /// <summary>
    /// Publishes the singleton and starts with an empty chest-power template. When a saved game is
    /// being resumed, the saved template replaces the empty one.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 42;
        chestPowerDataTemplate = new ChestPowersDataTemplate();

        if (GlobalProperties.isResumingGame) {
            chestPowerDataTemplate = GlobalProperties.resumingGameState.chestTemplate;
        }

		DataManager.Instance.ResetInGameStatistics ();
    }


    void Start()
    {
        SoundManager.soundInstance.PlayGamePlayMusic();
        gameStart = true;
        // -1 is Unity's SleepTimeout.NeverSleep value, which keeps the screen on during play.
        Screen.sleepTimeout = -1;
        // Both networked modes keep running while the app is in the background and charge the
        // room's entry fee once at scene start.
        if(GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
        {
            Application.runInBackground = true;
            SubstractGameRoomCost();
        }
        else
        {
            Application.runInBackground = false;
        }

        
        // Starts at gameSpeeds[0]; gameSpeeds must hold at least one value.
        ResetGameSpeed();
    }

    /// <summary>
    /// The handler is added on enable and removed on disable. This keeps a disabled or destroyed
    /// manager from staying attached to the static myTurnOver event.
    /// </summary>
    void OnEnable()
    {
        PlayerControl.myTurnOver += TurnOver;
    }
    void OnDisable()
    {
        PlayerControl.myTurnOver -= TurnOver;
    }

    /// <summary>
    /// A selectedRoom of -1 means no room is chosen, and nothing is charged. Otherwise that room's
    /// entry fee is deducted, for example 500 coins with a fee of 100 leaves 400.
    /// </summary>
    public void SubstractGameRoomCost()
    {
        if(MultiPlayerManager.selectedRoom != -1)
        {
            double cost = DataManager.Instance.multiPlayerRoomProperties[MultiPlayerManager.selectedRoom].entryFee;
            DataManager.Instance.gameCoins -= cost;
        }
    }


    public void StartTheGame()
    {
        gameStart = true;
    }

    public void InstantiateDice()
    {

    }
  

    /// <summary>
    /// Runs after a player finishes moving. It awards coins for the landing stair, then either
    /// closes the game or moves play on to the next turn.
    /// </summary>
    public void TurnOver()
    {       
        // The countdown is stopped first so it cannot expire and force a zero roll while the next
        // turn is being set up.
        StopFakeTimer();
        isWalking = false;
        if( CoinsManager.instance.CheckForCoins(Instance.currentPlayer.currentStairPosition, turnCounter))
        {
            Debug.Log("coins received..");
            com.AchievementSystem.AchievementManager.Instance.SetPropertyValue("Coin", 1);
        }
        // The game is won only on an exact landing on the last stair.
        if ( Instance.currentPlayer.currentStairPosition == GlobalProperties.totalGameplayStair )
        {
            Debug.Log("Winning Mode");
            isFinished = true;

            // Multiplayer Game Complete
            MultiPlayerManager.Instance.isGameRunning = false;
            MultiPlayerManager.Instance.StopCheckingConnections();
            // Time scale is restored to normal before the game-over panel opens, because networked
            // turns may have sped it up.
            Time.timeScale = 1.00f;
            // Stops every coroutine on this component, including the fake-turn timer and any
            // speed-increase chain.
            StopAllCoroutines();
            MainUIManager.instance.OpenGameOverPanel();
            // Deletes the saved game so that a finished match cannot be resumed.
            PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
            GlobalProperties.isResumingGame = false;
            RaiseOnGameFinish(currentPlayer);

            SendTimingHit();
            
        }
        else
        {
            // The order matters here. The dice-camera coroutine captures Players[turnCounter]
            // synchronously before its first wait, and turnGenrator still reads currentPlayer as
            // the player who just moved for the Crazzy 6 bonus. Only after that does
            // AfterTargetCamMovment point currentPlayer at the new turn, so StartGameRequest and
            // configureBoard see the next player.
            SwtichCameraToDiceMode();
            turnGenrator();
            AfterTargetCamMovment();
            StartGameRequest();
            if(configureBoard != null)
                configureBoard(currentPlayer);
        }
    }

	/// <summary>
	/// Points currentPlayer at Players[turnCounter] while the game has not finished.
	/// </summary>
	public void AfterTargetCamMovment()
	{
		if (!Instance.isFinished)
		{
			int gt = Instance.turnCounter + 1;
			if (gt > Instance.Players.Count - 1)
				gt = 0;
			currentPlayer = Players[turnCounter].GetComponent<PlayerControl>();
		}
	}

    /// <summary>
    /// Chooses the board pattern for the new current player. A pending all-ladders counter takes
    /// priority over an all-snakes counter, and with neither the normal pattern is restored.
    /// </summary>
    public void StartGameRequest()
    {
        if (currentPlayer.allLadderCounter > 0)
        {
            SandLGenration.Instance.SwitchToAllLaders();
            
        }
        else if (currentPlayer.allSnakeCounter > 0)
        {
            SandLGenration.Instance.SwitchToAllSnakes();
        }
        else
        {
            SandLGenration.Instance.ResetPattern();
        }
    }

    /// <summary>
    /// StopCoroutine with a string only stops coroutines that were started with the same string,
    /// which is why StartFakeTurnTimer starts FakePlayerTimer by name.
    /// </summary>
    public void StopFakeTimer()
    {
        StopCoroutine("FakePlayerTimer");
        MainUIManager.instance.gamePlayMutliplayer.ShowTimer(false);
    }

    /// <summary>
    /// Resets the camera rig's local transform and narrows the field of view to 35. It then enters
    /// DiceMode and records the resulting world position as prevCamPosition.
    /// </summary>
    public void DicePlayCameraPosition()
    {
        CameraScenematic.instance.thisTransform.localPosition = Vector3.zero;
        CameraScenematic.instance.thisTransform.localRotation = Quaternion.identity;

        Camera.main.fieldOfView = 35;
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        gameState = GameStatus.DiceMode;
        CameraScenematic.instance.prevCamPosition = CameraScenematic.instance.thisTransform.position;
    }

    /// <summary>
    /// Puts the game into Running and the camera into its neutral, non-tower pose before a move
    /// starts.
    /// </summary>
    public void SwitchToWalkCycle()
    {
        gameState = GameStatus.Running;
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        CameraScenematic.instance.thisTransform.localPosition = Vector3.zero;
        CameraScenematic.instance.thisTransform.localRotation = Quaternion.identity;
        CameraScenematic.instance.isTowerScenematics = false;
        CameraScenematic.instance.prevCamPosition = CameraScenematic.instance.thisTransform.position;
    }

    public void FadeViewActivated()
    {
        isFadeViewActivated = true;
    }
    public void FadeViewDeactivated()
    {
        isFadeViewActivated = false;
    }

    /// <summary>
    /// Looks at the stairs after the player's current one, up to but not including the last, and
    /// finds the first one with a ladder value above zero. For example, at stair 10 with the first
    /// ladder at 14, the player walks 4 steps. stairIndex 0 works as "none found" because the
    /// search starts at position + 1. Returns true only when a move was started.
    /// </summary>
    public bool ClimbNextStairTower()
    {
        int stairIndex = 0;
        for (int i = currentPlayer.currentStairPosition + 1 ; i < GlobalProperties.totalGameplayStair ; i++)
        {
            if (SandLGenration.Instance.CheckForLadderPostion(i) > 0)
            {
                stairIndex = i;
                break;
            }
        }
        if (stairIndex != 0)
        {
            Instance.SwitchToWalkCycle();
            movePlayerTowards(stairIndex - currentPlayer.currentStairPosition, currentPlayer.playerId);
            CameraScenematic.instance.prevCamPosition = CameraScenematic.instance.thisTransform.position;
			return true;
        }
        return false;
    }

    /// <summary>
    /// Called by Invoke one second after the characters are spawned. Saved players are matched by
    /// list index, so the save must hold at least as many entries as Players. Players saved at
    /// stair 0 keep their spawn position.
    /// </summary>
    public void SetPlayerPositionAfterResume()
    {
        Debug.LogWarning("Temp Changed....");
        List<PlayerControl> players = new List<PlayerControl>();
        
        foreach (GameObject obj in Players)
        {
            players.Add(obj.GetComponent<PlayerControl>());
        }

		for (int i = 0; i < players.Count; i++)
		{
			if (GlobalProperties.resumingGameState.players [i].currentStairPosition != 0)
            {
				players[i].SetPosition(GlobalProperties.resumingGameState.players[i].currentStairPosition, 1);
			}
		}

        // turnCounter has already been restored from the save by the creation method.
        currentPlayer = Players[turnCounter].GetComponent<PlayerControl>();
        if(configureBoard != null)
            configureBoard(currentPlayer);

        // Clears the resume flag and deletes the save so the same game is not restored twice.
        GlobalProperties.isResumingGame = false;
        PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
    }

    /// <summary>
    /// Spawns number human players, using the characters and names chosen in the menus. It then
    /// raises the board and waypoint events, readies the dice, and either schedules a resume or
    /// discards any saved game.
    /// </summary>
    public void CreatePlayers(int number)
    {
        Players.Clear();
        GlobalProperties.isOnePlayerAI = false;
        GlobalProperties.isFakeMultiplayer = false;
        Debug.LogWarning("NUMBER : " + number);
        for (int i = 0;i<number;i++){
            Boy = PlayerManager.instance.inGameCharacters[PlayerManager.instance.playerCharacters[i]];
            // Each character is offset 3 units further along negative x, so the player at index 2
            // spawns 6 units left of the prefab position.
            GameObject obj = Instantiate(Boy, Boy.transform.position + new Vector3(-i * 3, 0 ,0), Boy.transform.rotation) as GameObject;
            obj.SetActive(true);
            string name = MainUIManager.instance.playerEditingScreen.GetComponent<PlayerNameScreen>().playerNames[i];
            obj.name = name;
            obj.GetComponent<PlayerControl>().SetPlayerInfo(i, name);
			obj.tag = "Player";
			Players.Add(obj);
            obj.transform.parent = characterPlacement;
            obj.transform.localScale = Vector3.one * 1.5f;
            BoardView.instace.InstantiatePlayers(PlayerManager.instance.playerCharacters[i], i);
        }
        
        currentPlayer = Players[0].GetComponent<PlayerControl>();
        SetDataForPlayers();
        if (GlobalProperties.isResumingGame)
        {
			turnCounter = GlobalProperties.resumingGameState.currentPlayerTurn;
			chestPowerDataTemplate = GlobalProperties.resumingGameState.chestTemplate;
            // Positions are restored after a one-second delay. The string must match the method
            // name for Invoke to find it.
            Invoke("SetPlayerPositionAfterResume",1f);
        }
        else
        {
            PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
        }
    }

	public void CreateNetworkPlayers(List<int> PlayerCharcter,List<int> PlayerCloth,List<string> PlayerName)
	{
	}

    /// <summary>
    /// Creates a two-player game: slot 0 is the local human and slot 1 is a bot. The bot gets a
    /// random character, or its saved character when a game is being resumed.
    /// </summary>
    public void CreateAI()
    {
        Players.Clear();
        GlobalProperties.isOnePlayerAI = true;
        GlobalProperties.isFakeMultiplayer = false;

        GameObject obj;
        for (int i = 0;i<2;i++){

            if(i == 0)
            {
                Boy = PlayerManager.instance.inGameCharacters[PlayerManager.instance.playerCharacters[i]];
                obj = Instantiate(Boy, Boy.transform.position + new Vector3(-i * 3, 0 ,0), Boy.transform.rotation) as GameObject;
                obj.SetActive(true);
                string name = MainUIManager.instance.playerEditingScreen.GetComponent<PlayerNameScreen>().playerNames[i];
                obj.name = name;
                obj.GetComponent<PlayerControl>().SetPlayerInfo(i, name);
                Players.Add(obj);
				obj.transform.localScale = Vector3.one * 1.5f;
                BoardView.instace.InstantiatePlayers(PlayerManager.instance.playerCharacters[i],i);
            }
            else
            {

                // The integer overload of Random.Range excludes its upper bound, so rand is always
                // a valid index into inGameCharacters.
                int rand = UnityEngine.Random.Range(0, PlayerManager.instance.inGameCharacters.Count);
                if(GlobalProperties.isResumingGame)
                {
                    rand = GlobalProperties.resumingGameState.players[1].characterReferenceIndex;
                }

                // The bot's character is written back into playerCharacters[1] so that later code
                // reading that array sees the character actually spawned.
                PlayerManager.instance.playerCharacters[1] = rand;
                Boy = PlayerManager.instance.inGameCharacters[rand];
                obj = Instantiate(Boy, Boy.transform.position + new Vector3(-i * 3, 0, 0), Boy.transform.rotation) as GameObject;
                obj.SetActive(true);
                obj.name = "BOT";
                obj.GetComponent<PlayerControl>().SetPlayerInfo(i, "BOT");
                Players.Add(obj);
				obj.transform.localScale = Vector3.one * 1.5f;
                BoardView.instace.InstantiatePlayers(rand, i);
            }
            
            obj.tag = "Player";
            obj.transform.parent = characterPlacement;
            // Because this call sits inside the loop, configureBoard and
            // initializeWaypointToAllCharacter are raised once after each of the two spawns.
            SetDefaultDataForPlayer();
        }
        SetUpForGamePlay();
        if (GlobalProperties.isResumingGame)
        {
			turnCounter = GlobalProperties.resumingGameState.currentPlayerTurn;
			chestPowerDataTemplate = GlobalProperties.resumingGameState.chestTemplate;
            Invoke("SetPlayerPositionAfterResume",1f);
        }
        else
        {
            PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
        }
    }

    /// <summary>
    /// Creates a two-player game in which slot 0 is the local user's saved character and name, and
    /// slot 1 takes its character and name from FakePlayer. It marks the match as running and
    /// starts connection checks.
    /// </summary>
    public void CreateFakePlayer()
    {
        Players.Clear();
        GlobalProperties.isOnePlayerAI = true;
        GlobalProperties.isFakeMultiplayer = true;

        GameObject obj;
        for (int i = 0; i < 2; i++)
        {

            if (i == 0)
            {
                PlayerManager.instance.playerCharacters[0] = DataManager.Instance.selectedCharacterIndex;
                Boy = PlayerManager.instance.inGameCharacters[DataManager.Instance.selectedCharacterIndex];
                obj = Instantiate(Boy, Boy.transform.position + new Vector3(-i * 3, 0, 0), Boy.transform.rotation) as GameObject;
                obj.SetActive(true);
				string name = DataManager.Instance.userName;
                obj.name = name;
				obj.GetComponent<PlayerControl>().SetPlayerInfo(i, name);
                Players.Add(obj);
				obj.transform.localScale = Vector3.one * 1.5f;
				BoardView.instace.InstantiatePlayers(DataManager.Instance.selectedCharacterIndex, i);
            }
            else
            {
				int rand = FakePlayer.instance.fakePlayerInfo.selectedCharacterIndex;
                PlayerManager.instance.playerCharacters[1] = rand;
                Boy = PlayerManager.instance.inGameCharacters[rand];
                obj = Instantiate(Boy, Boy.transform.position + new Vector3(-i * 3, 0, 0), Boy.transform.rotation) as GameObject;
                obj.SetActive(true);
				obj.name = FakePlayer.instance.fakePlayerInfo.name;
				obj.GetComponent<PlayerControl>().SetPlayerInfo(i, FakePlayer.instance.fakePlayerInfo.name);
                Players.Add(obj);
				obj.transform.localScale = Vector3.one * 1.5f;
                BoardView.instace.InstantiatePlayers(rand, i);
            }

            obj.tag = "Player";
            obj.transform.parent = characterPlacement;
        }

        // Random.Range(0, 2) returns 0 or 1, so either player may take the first turn.
        turnCounter = UnityEngine.Random.Range( 0 , 2 ) < 1 ? 0 : 1;
        currentPlayer = Players[turnCounter].GetComponent<PlayerControl>();
        SetUpForGamePlay();

        // Starts the turn countdown immediately for whichever player begins.
        StartFakeTurnTimer();

        SetDefaultDataForPlayer();
        MultiPlayerManager.Instance.isGameRunning = true;
        MultiPlayerManager.Instance.StartCheckingConnections(true);
    }

	/// <summary>
	/// Returns the index of the first dice-addition entry whose playerId equals turn, or -1 if
	/// there is none. SetDiceCount passes turnCounter here.
	/// </summary>
	public int CheckForDiceAddition(int turn)
	{
        for (int i = 0; i < chestPowerDataTemplate.playerDiceValueAddition.Count; i++)
        {
            if (chestPowerDataTemplate.playerDiceValueAddition[i].playerId == turn)
            {
                return i;
            }
        }
		return -1;
	}

	/// <summary>
	/// Same lookup as CheckForDiceAddition, applied to the subtractor list.
	/// </summary>
	public int CheckForDiceSubtractor(int turn)
	{
		for (int i = 0; i < chestPowerDataTemplate.playerDiceValueSubtractor.Count; i++)
		{
			if (chestPowerDataTemplate.playerDiceValueSubtractor[i].playerId == turn)
			{
				return i;
			}
		}
		return -1;
	}

    /// <summary>
    /// Turns a raw roll into currentDiceCount and shows the result panel. After one second the move
    /// starts through WaitForSomeTimeToMove. At most one of the play-six, skip, addition or
    /// subtraction branches runs for a single roll.
    /// </summary>
    public void SetDiceCount(int diceCount)
    {
        prevDiceCount = diceCount;
        // Each roll made while Crazzy 6 turns remain uses up one of them. A 6 also flags a bonus
        // turn, which turnGenrator consumes.
        if (currentPlayer.crazzy6PowerTurns > 0)
        {
            currentPlayer.UseCrazy6Power();
            if (diceCount == 6)
            {
                currentPlayer.isWantToPlayCrazzy6 = true;
            }
        }

        int opId = 0;
        // The multiplier entry is consumed before the branches below, even when a later branch
        // replaces the count. For example, a roll of 4 with multiplier 2 and addValue 1 gives 9,
        // and with no entry the roll is unchanged.
        int multiplierVal = CheckForDiceMultiplier(out opId);
        currentDiceCount = diceCount * multiplierVal + opId;
		int additionIndex = CheckForDiceAddition(turnCounter);
		int subtracIndex = -1;

		// The player's next roll consumes one pending PlaySix entry. The power badge is removed
		// only when no entries remain for that turn index.
		if (chestPowerDataTemplate.playSixList.Contains(turnCounter))
        {
			chestPowerDataTemplate.playSixList.Remove(turnCounter);
			if (!chestPowerDataTemplate.playSixList.Contains(turnCounter))
			{
				MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.PlaySix);
			}
        }
        else if (chestPowerDataTemplate.turnSkeepList.Contains(turnCounter))
        {
			UIManager2.instance.scoreEffectPanel.ActivateThePanel(diceCount, multiplierVal, this.currentPlayer.name, true, false, false);
			chestPowerDataTemplate.turnSkeepList.Remove(turnCounter);
			if (!chestPowerDataTemplate.turnSkeepList.Contains(turnCounter))
			{
				MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.Zzzzz);
			}
        }
        else if (additionIndex != -1)
        {
            int addition = chestPowerDataTemplate.playerDiceValueAddition[additionIndex].addition;
            chestPowerDataTemplate.playerDiceValueAddition.RemoveAt(additionIndex);
			int index = CheckForDiceAddition(turnCounter);
            if (index == -1)
            {
				MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.DiceAddition);
            }
            currentDiceCount = diceCount + addition;
            UIManager2.instance.scoreEffectPanel.ActivateThePanel(diceCount, addition, this.currentPlayer.name, false, true, false);
		}
		else if (subtracIndex != -1)
		{
			int subtract = chestPowerDataTemplate.playerDiceValueSubtractor[subtracIndex].subtract;
			chestPowerDataTemplate.playerDiceValueSubtractor.RemoveAt(subtracIndex);
			int index = Instance.CheckForDiceSubtractor(turnCounter);
			if (index == -1)
			{
				MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.DiceSubtractor);
			}
			// A negative result is turned into a backwards move. For example, a roll of 2 minus 5
			// gives -3, which becomes 3 stairs with isReversePlay set.
			currentDiceCount = diceCount - subtract;
			if (currentDiceCount < 0)
			{	
                currentDiceCount = Mathf.Abs(currentDiceCount);

                isReversePlay = true;
			}
			UIManager2.instance.scoreEffectPanel.ActivateThePanel(diceCount, subtract, this.currentPlayer.name, false, false, true);
		}
        else
        {
			UIManager2.instance.scoreEffectPanel.ShowDiceCount1(diceCount, multiplierVal, this.currentPlayer.name, opId, false, false, false);
        }
        StartCoroutine(WaitForSomeTimeToMove());
    }
    /// <summary>
    /// The last raw roll, before any powers were applied.
    /// </summary>
    internal int prevDiceCount;
    /// <summary>
    /// WaitForSeconds counts scaled time, so a raised timeScale shortens the one-second pause
    /// during which the result panel is visible.
    /// </summary>
    IEnumerator WaitForSomeTimeToMove()
    {
        yield return new WaitForSeconds(1);
        UIManager2.instance.scoreEffectPanel.gameObject.SetActive(false);
        Instance.SwitchToWalkCycle();
        MovePlayer();
    }

    /// <summary>
    /// Broadcasts the step count along with turnCounter, which is the index of the player that
    /// moves.
    /// </summary>
    public void MovePlayer()
    {
        if (movePlayerTowards != null)
            movePlayerTowards(currentDiceCount, turnCounter);
        CameraScenematic.instance.prevCamPosition = CameraScenematic.instance.thisTransform.position;
    }


    /// <summary>
    /// In real multiplayer it first tells the other clients that the turn is over. In both
    /// networked modes it drops back to the base speed before the half-second camera delay.
    /// </summary>
    public void SwtichCameraToDiceMode()
    {
        if (GlobalProperties.isMultiplayer)
            MultiPlayerManager.Instance.SendTurnOver();
        if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer)
        {
            currentGameSpeedIndex = 0;
            Time.timeScale = gameSpeeds[0];
        }
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
            StartCoroutine(WaitForSomeTime()); 
    }

    public void ConfigureBoard()
    {
        if(configureBoard != null)
            configureBoard(currentPlayer);
    }
    /// <summary>
    /// The currentPlayer assignment runs synchronously when StartCoroutine is called, before the
    /// wait. The dice are enabled only after gameStart is set, and in fake multiplayer the
    /// countdown is restarted for any turn except index 1.
    /// </summary>
    IEnumerator WaitForSomeTime()
    {
        currentPlayer = Players[turnCounter].GetComponent<PlayerControl>();
        yield return new WaitForSeconds(0.5f);
        Instance.DicePlayCameraPosition();

        if (gameStart)
            DiceSwipeControl.Instance.isDiceThrowable = true;
        if (GlobalProperties.isFakeMultiplayer)
            if(turnCounter != 1)
                StartFakeTurnTimer();
    }

    /// <summary>
    /// After one second it hides the result panel and re-enables the dice. In real multiplayer it
    /// also announces readiness to the other clients, and in fake multiplayer it restarts the
    /// countdown.
    /// </summary>
    IEnumerator WaitAndEnableDice()
    {
        yield return new WaitForSeconds(1);
        UIManager2.instance.scoreEffectPanel.gameObject.SetActive(false);
        DiceSwipeControl.Instance.isDiceThrowable = true;
        isWalking = false;
        if (GlobalProperties.isMultiplayer)
        {
            DiceSwipeControl.Instance.isPerformingNetworkDice = true;
            MultiPlayerManager.Instance.isReadyToPlayGame = true;
            MultiPlayerManager.Instance.SendReadyToPlayGame();
        }
        else if (GlobalProperties.isFakeMultiplayer)
        {
            StartFakeTurnTimer();
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the turn advances when the player has neither a
    /// two-turn entry nor a Crazzy 6 bonus, or when the current index belongs to a disconnected
    /// player. Advancing wraps around and skips disconnected indices. For example, with 3 players,
    /// turn 2, and index 0 disconnected, the turn goes 0 and then 1.
    /// </summary>
    public void turnGenrator()
    {
        if (!isFinished)
        {
            if (!chestPowerDataTemplate.twoTurnPlayList.Contains(turnCounter) && ! currentPlayer.isWantToPlayCrazzy6 || MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Contains(turnCounter))
            {
                turnCounter++;
                if (turnCounter >= Players.Count)
                    turnCounter = 0;
                while (MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Contains(turnCounter))
                {
                    turnCounter++;
                    if (turnCounter >= Players.Count)
                        turnCounter = 0;
                }
            }
            else
            {
                // This is the stay-on-turn path. It consumes one two-turn entry if one exists and
                // clears the Crazzy 6 flag, so that the bonus is granted only once.
                chestPowerDataTemplate.twoTurnPlayList.Remove(turnCounter);
                if (!chestPowerDataTemplate.twoTurnPlayList.Contains(turnCounter))
                {
					MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.TwoTurn);
                }
                if (currentPlayer.isWantToPlayCrazzy6)
                {
					MainUIManager.instance.gamePlayMutliplayer.ShowInfo("Crazzy 6", "One more turn for " + Instance.currentPlayer.name);
                }
                currentPlayer.isWantToPlayCrazzy6 = false;
            }

            // Publishes the resolved turn index to the multiplayer manager.
            MultiPlayerManager.Instance.currentTurnID = turnCounter;
        }
        if (GlobalProperties.isMultiplayer)
        {
            MultiPlayerManager.Instance.CheckForTurnTimer();
        }
    }

    /// <summary>
    /// Uses the same turn rule as turnGenrator but without the isFinished guard. It also refreshes
    /// the multiplayer panel and restarts the dice-camera coroutine itself.
    /// </summary>
    public void GenerateNewTurn()
    {
        if (!chestPowerDataTemplate.twoTurnPlayList.Contains(turnCounter) && !currentPlayer.isWantToPlayCrazzy6 || MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Contains(turnCounter))
        {
            turnCounter++;
            if (turnCounter >= Players.Count)
                turnCounter = 0;
            while (MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Contains(turnCounter))
            {
                turnCounter++;
                if (turnCounter >= Players.Count)
                    turnCounter = 0;
            }
        }
        else
        {
            chestPowerDataTemplate.twoTurnPlayList.Remove(turnCounter);
            if (!chestPowerDataTemplate.twoTurnPlayList.Contains(turnCounter))
            {
                MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(turnCounter, PowerType.TwoTurn);
            }
            if (currentPlayer.isWantToPlayCrazzy6)
            {
                MainUIManager.instance.gamePlayMutliplayer.ShowInfo("Crazzy 6", "One more turn for " + Instance.currentPlayer.name);
            }
            currentPlayer.isWantToPlayCrazzy6 = false;
        }

        MultiPlayerManager.Instance.currentTurnID = turnCounter;

        if (GlobalProperties.isMultiplayer)
        {
            MainUIManager.instance.gamePlayMutliplayer.ManualRefreshContent();
        }
        StartCoroutine(WaitForSomeTime());
    }

    public void setTagLabel(int currentPos)
    {

    }

    internal int currentGameSpeedIndex = 0;
    internal long gameTime = 0;
    /// <summary>
    /// Moves to the next speed and wraps to 0 after the last one. With two speeds the index goes 0,
    /// 1, 0. Returns the new index.
    /// </summary>
    public int SetGameSpeed()
    {
        currentGameSpeedIndex++;
        if (currentGameSpeedIndex >= gameSpeeds.Length)
        {
            currentGameSpeedIndex = 0;
        }

        Time.timeScale = Instance.gameSpeeds[Instance.currentGameSpeedIndex];
        return currentGameSpeedIndex;
    }

    public void ResetGameSpeed()
    {
        currentGameSpeedIndex = 0;
        Time.timeScale = Instance.gameSpeeds[Instance.currentGameSpeedIndex];
    }

    /// <summary>
    /// Adds oppId once for each skipped turn; a count of zero or less adds nothing. Each entry is
    /// consumed by one roll made while turnCounter equals oppId.
    /// </summary>
    public void SkipTurnForCurrentPlayer(int skeepCounter, int oppId)
    {
        for (int i = 0; i < skeepCounter; i++){
			chestPowerDataTemplate.turnSkeepList.Add(oppId);

        }
    }

    /// <summary>
    /// Outside real multiplayer, starts a forced roll of 6 after a one-second delay.
    /// </summary>
    public void DirectPlaySix()
    {
        if (!GlobalProperties.isMultiplayer)
            StartCoroutine (PlaySix ());
    }

    /// <summary>
    /// Returns the value of the first reverse-play entry for playerId and consumes that entry, or
    /// returns -1 when there is none. The badge is removed once the last entry for that player is
    /// used.
    /// </summary>
    public int GetReversePlayState(int playerId)
    {
        int val = -1;
		if (chestPowerDataTemplate.reversePlayList.Exists(i => i.playerId == playerId))
		{
			val = chestPowerDataTemplate.reversePlayList.First(i => i.playerId == playerId).addition;
			chestPowerDataTemplate.reversePlayList.RemoveAt(chestPowerDataTemplate.reversePlayList.FindIndex(i => i.playerId == playerId));
			if (chestPowerDataTemplate.reversePlayList.Count(x => x.playerId == playerId) == 0)
			{
				MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.ReversePlay);
			}
		}

        return val;
    }

    /// <summary>
    /// Stopping the timer before starting it again keeps a single countdown running and restarts it
    /// from zero.
    /// </summary>
    public void StartFakeTurnTimer()
    {
        StopCoroutine("FakePlayerTimer");
        StartCoroutine("FakePlayerTimer");
    }

    void SetDefaultDataForPlayer(){
        if (configureBoard != null)
            configureBoard (currentPlayer);
        if (initializeWaypointToAllCharacter != null)
            initializeWaypointToAllCharacter(stairs.transform);
    }

    void SetUpForGamePlay(){
        // Stamps the start time in whole seconds, which SendTimingHit later subtracts from the
        // finishing time.
        gameTime = (long)Time.time;
        DiceSwipeControl.Instance.isDiceThrowable = true;
            DiceSwipeControl.Instance.GenerateDice();
    }

    /// <summary>
    /// Raises the board and waypoint events once and readies the dice, for human-only games.
    /// </summary>
    void SetDataForPlayers(){
        if (configureBoard != null)
            configureBoard (currentPlayer);
        if (initializeWaypointToAllCharacter != null)
            initializeWaypointToAllCharacter(stairs.transform);
        
        DiceSwipeControl.Instance.isDiceThrowable = true;
            DiceSwipeControl.Instance.GenerateDice();
    }

    void CollectGC()
    {
        System.GC.Collect();
    }

    void ActiveNetworkPanel()
    {

    }

    /// <summary>
    /// Reports the elapsed whole seconds, then resets the stamp. For example, a stamp of 30 and a
    /// finish at 250 logs 220.
    /// </summary>
    void SendTimingHit()
    {
        gameTime = (long)Time.time - gameTime;
        Singleton<AnalyticsManager>.Instance.LogTiming("Levels", gameTime, "DarkGameplay", "DarkGameplay");
        gameTime = 0;
    }

    /// <summary>
    /// Applies only the first multiplier entry matching the current player, then stops, so one
    /// entry is used per roll. Returns a multiplier of 1 and an additional value of 0 when no entry
    /// matches.
    /// </summary>
    int CheckForDiceMultiplier(out int additionalValue)
    {
        int multiplierVal = 1;
        additionalValue = 0;
        for (int i = 0; i < chestPowerDataTemplate.playersDiceValMultipliers.Count; i++)
        {
            if (chestPowerDataTemplate.playersDiceValMultipliers[i].playerId == currentPlayer.playerId)
            {
                multiplierVal = chestPowerDataTemplate.playersDiceValMultipliers[i].multiplier;
                additionalValue = chestPowerDataTemplate.playersDiceValMultipliers[i].addValue;
                chestPowerDataTemplate.playersDiceValMultipliers.RemoveAt(i);
                if (chestPowerDataTemplate.playersDiceValMultipliers.Count(x => x.playerId == currentPlayer.playerId) == 0)
                {
                    MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(currentPlayer.playerId, PowerType.DiceMultiplier);
                }
                break;
            }
        }
        return multiplierVal;
    }

    void VerifyReverseTurn()
    {
       
    }

    /// <summary>
    /// Blocks dice throws while a gift chest is pending. The Yes and No handlers below either open
    /// the chest or re-enable the dice.
    /// </summary>
    void CheckForChestGift()
    {
       int techIndex = ChestManager.Instance.GetGiftingPlayerIndex();
        if (ChestManager.Instance.IsGiftChest())
        {
            DiceSwipeControl.Instance.isDiceThrowable = false;
        }
    }
     
    void OnGiftChestConfirmationYes()
    {
        ChestManager.Instance.OpenChestOnBoardManual(-1, false);
    }

    void OnGiftChestConfirmationNo()
    {
        DiceSwipeControl.Instance.isDiceThrowable = true;
    }

    /// <summary>
    /// Waits for time in scaled seconds and then runs axn.
    /// </summary>
    IEnumerator WaitAndExecuteAction(Action axn ,float time = 0.5f)
    {
        yield return new WaitForSeconds(time);
        axn();
    }

    /// <summary>
    /// After one second it consumes one PlaySix entry keyed by the player's id and feeds a fixed 6
    /// through the normal SetDiceCount path.
    /// </summary>
    IEnumerator PlaySix()
	{
		yield return new WaitForSeconds (1.00f);
		chestPowerDataTemplate.playSixList.Remove (currentPlayer.playerId);
		if (!chestPowerDataTemplate.playSixList.Contains (currentPlayer.playerId))
		{
			MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType (currentPlayer.playerId, PowerType.PlaySix);
		}
		SetDiceCount (6);
        isWalking = true;
	}

    /// <summary>
    /// Raises the game speed step by step, starting a new copy of itself after each step so that
    /// the chain continues until the coroutines are stopped. The first step waits an extra 2 scaled
    /// seconds, and counter then advances to the last sequence entry and stays there. For example,
    /// speeds [1, 2] with a threshold of 1 and a maximum of 5 become [2, 3]. gameSpeeds must hold
    /// at least two entries.
    /// </summary>
    IEnumerator SpeedIncreaseHelper(int counter = 0)
    {
        if (counter == 0)
        {
            yield return new WaitForSeconds(2f);
        }
        else if (counter == 1)
        {

        }

        float rate = (1 / (speedIncreaseSequence[counter] * 60));

        float i = 0;
        while (i < 1)
        {
            // Unscaled time is used so the speed raised by this coroutine does not shorten its own
            // steps.
            i += rate * Time.unscaledDeltaTime;
            yield return 0;
        }

        if(counter < speedIncreaseSequence.Length - 1)
            counter++;

        gameSpeeds[0] = gameSpeeds[1];
        gameSpeeds[1] = Mathf.Clamp(gameSpeeds[1] + speedIncreaseThreshhold,0,maxAllowedSpeed);

        Time.timeScale = gameSpeeds[currentGameSpeedIndex];

        StartCoroutine(SpeedIncreaseHelper(counter));
    }

    /// <summary>
    /// Fills i from 0 to 1 over turnTime scaled seconds, and pauses while the network is down on
    /// turn 1. The displayed value is the elapsed whole seconds; with a turnTime of 10 and i at
    /// 0.35 it shows 3. When time runs out, dice input is blocked and a roll of 0 is submitted so
    /// the turn still completes.
    /// </summary>
    IEnumerator FakePlayerTimer()
    {
        float rate = 1.00f / MultiPlayerManager.Instance.turnTime;
        float i = 0.00f;
        MainUIManager.instance.gamePlayMutliplayer.ShowTimer(true);
        while (i < 1.00f)
        {
            while (!MultiPlayerManager.isNetworkAvailable && turnCounter == 1)
            {
                yield return 0;
            }
            i += Time.deltaTime * rate;
            int sec = (int)Mathf.Lerp(0, MultiPlayerManager.Instance.turnTime, i);
            MainUIManager.instance.gamePlayMutliplayer.SetTimer((turnCounter == 0) ? true : false, sec, i);
            yield return 0;
        }
        DiceSwipeControl.Instance.isDiceThrowable = false;
        DiceSwipeControl.Instance.ResetDicePositions();
        SetDiceCount(0);
        MainUIManager.instance.gamePlayMutliplayer.ShowTimer(false);
    }
}
