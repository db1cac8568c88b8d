/*
 * Runs the in-game HUD for three play modes: real multiplayer, simulated multiplayer and offline
 * play, chosen from GlobalProperties flags on enable. Enabling binds players to observer panels,
 * logs an analytics event and subscribes to the turn-over event. At the end of each turn, the turn
 * label and player panels are refreshed, and the dice helper is re-enabled after a delay. Power
 * badge calls are filtered by includedPowerType and routed to whichever observer holds the
 * matching player id. Update polls turn and dice state each frame to show or hide the dice hint
 * and the no-network banner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class PanelGamePlayNew : MonoBehaviour
{
	public GameObject multiplayerObject;
	public Text betAmountText;
	public Sprite[] snlImages;
	public PlayerObserver[] playerObservers;
	public Camera uiCamera;
	public GameObject diceInstructionGo;
	public GameObject noInternetObject;
	public Text turnInfoText;
	public GameObject turnInfoObject;

	[SerializeField]
	internal PlayerControl player;
	[SerializeField]
	internal PlayerControl opponent;
    public static List<PowerType> powersWithMultiTurns = new List<PowerType> { 
        PowerType.Crazy6, 
        PowerType.Helicopter, 
        PowerType.TwoDice, 
        PowerType.WingsPower, 
        PowerType.LadderMagnet,
        PowerType.Shield,
        PowerType.AllSnakes,
        PowerType.AllLadders
    };

    /// <summary>
    /// Only these power types get a badge; ShowPowerInfo, RemovePowerOfType and RefreshPowerOfType
    /// ignore every other type.
    /// </summary>
    internal List<PowerType> includedPowerType = new List<PowerType> { 
            PowerType.TwoDice,
            PowerType.Crazy6,
            PowerType.TwoTurn,
            PowerType.Shield,
            PowerType.DiceMultiplier,
            PowerType.ReversePlay,
            PowerType.LadderMagnet,
            PowerType.Helicopter,
            PowerType.AllLadders,
            PowerType.AllSnakes,
            PowerType.WingsPower
    };

    void OnEnable ()
	{
		MainUIManager.instance.DeactivateCanvasCameras();
        MainUIManager.instance.topPanel.gameObject.SetActive(false);

        // Exactly one of the two setups is active: the offline one when neither multiplayer flag
        // is set.
        offLineSetupObject.SetActive(!GlobalProperties.isMultiplayer && !GlobalProperties.isFakeMultiplayer);
        multiplayerObject.SetActive(GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer);

        if (GlobalProperties.isMultiplayer) {
			Initialize ();
			Singleton<AnalyticsManager>.Instance.LogEvent ("Multiplayer Player", "Multiplayer Real Player", "Multiplayer Real Player", 1L);
		} else if (GlobalProperties.isFakeMultiplayer) {
			InitializeFakePlayer ();
			Singleton<AnalyticsManager>.Instance.LogEvent ("Multiplayer Player", "Multiplayer Fake Player", "Multiplayer Fake Player", 1L);
        } else {
            InitializeOffLinePlayer();
            Singleton<AnalyticsManager>.Instance.LogEvent ("Practice", "Practice Started", "Practice Started", 1L);
		}
		PlayerControl.myTurnOver += OnTurnOver;
        // After one second the turn banner shows the current player's name.
        Invoke("WaitAndShowTurn", 1f);
	}
	void OnDisable()
	{
		// Removing the handler that OnEnable added keeps repeated enables from stacking duplicate
		// subscriptions.
		PlayerControl.myTurnOver -= OnTurnOver;
		UIManager2.instance.scoreEffectPanel.gameObject.SetActive(false);
	}
	void Update ()
	{
		// The hint is wanted only while it is this client's turn, the dice can be thrown and the
		// player hasn't hidden it. The showing flag makes each show or hide fire once per change
		// instead of every frame.
		if (MultiPlayerManager.Instance.IsMyTurn () && DiceSwipeControl.Instance.isDiceThrowable && !isDiceManualHide) {
			if (!isDiceInstructionShowing) {
				EnableDiceInstruction ();
			}				    
        } else if(isDiceInstructionShowing){
			DisableDiceInstructionAuto ();
		}

        // Escape pauses or resumes only when neither multiplayer flag is set.
        if (Input.GetKeyDown(KeyCode.Escape) && !GlobalProperties.isMultiplayer && !GlobalProperties.isFakeMultiplayer)
        {
            PauseGame();
        }

        // The banner appears only in the two multiplayer modes, and only while the network is
        // unavailable.
        noInternetObject.SetActive(!MultiPlayerManager.isNetworkAvailable && (GlobalProperties.isFakeMultiplayer || GlobalProperties.isMultiplayer));
    }
    #region One Player

    void WaitAndShowTurn() {
        turnInfoText.text = GameManager.Instance.currentPlayer.name;
        turnInfoObject.SetActive(true);
    }

    public void OnSkipFXAnimation()
    {
        GamePlayView.RaiseOnSkipAnimation();
        skipButton.SetActive(false);
    }

    public void PauseGame()
    {
        // A zero time scale means the game is already paused, so the same call resumes. Otherwise
        // the current scale is stored on UIManager2 before time is frozen.
        if (Time.timeScale != 0) {
            UIManager2.instance.originalTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            UIManager2.instance.pauseGameScreen.SetActive(true);
        } else {
            UIManager2.instance.ResumeGame();
        }
    }

    public GameObject skipButton;

    public Text speedText;

    public void OnGameSpeedClick()
    {
        // The result of SetGameSpeed picks the label: 0 shows 2X, any other value shows 1X.
        int gameSpeed = GameManager.Instance.SetGameSpeed();
        if (gameSpeed == 0) {
            speedText.text = "2X";
        } else {
            speedText.text = "1X";
        }
    }

    [Header("OffLine mode setup")]
    public GameObject offLineSetupObject;
    public OffLinePlayerObserver[] offLinePlayerObservers;

    public void ShowUIChest(int playerId, string msg, PowerType type, string name = "")
    {
    }
    #endregion

    #region Dice Instruction
    /// <summary>
    /// The hint stays hidden until ManualRefreshContent or the next turn's refresh clears this
    /// flag.
    /// </summary>
    public void DisableDiceInstruction ()
	{
		isDiceManualHide = true;
	}
	bool isDiceInstructionShowing;
	bool isDiceManualHide;
	#endregion

	#region OnFakeMultiplayer
	/// <summary>
	/// The setup methods put the local player at observer 0 and the opponent at 1, so the turn flag
	/// picks which timer to update.
	/// </summary>
	public void SetTimer (bool isMyTurn, int seconds, float duration)
	{
		if (isMyTurn) {
			playerObservers [0].SetTimerInfo (seconds, duration);
		} else {
			playerObservers [1].SetTimerInfo (seconds, duration);
		}
	}
	#endregion


	public void ShowTimer (bool isShow)
	{
		MainUIManager.instance.gamePlayMutliplayer.turnInfoObject.SetActive (isShow);
		playerObservers [0].ShowView (isShow);
		playerObservers [1].ShowView (isShow);
	}
	public void SetOpponentInformation (SNLPlayerInfo playerInfo)
	{
		// This is the only place in this class where observer 1 gets a profile in real
		// multiplayer, because Initialize sets a profile only on observer 0.
		playerObservers [1].SetPlayerInfo (playerInfo);
	}

	public void ShowPowerInfo (int playerId, string powerName, string desc, int turn, Vector3 worldSpacePos, Color instructionsColor, PowerType type)
	{
		if (includedPowerType.Contains (type)) {
            // Badges receive the screen centre projected 10 units in front of uiCamera, not the
            // position passed in.
            Vector3 worldPos = uiCamera.ScreenToWorldPoint(new Vector3 (Screen.width, Screen.height, 10) * 0.5f);
			if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
				// Loops up to the game's player count, indexing the observer array by it, and
				// sends the badge to each observer whose player id matches.
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (playerObservers [i].thisPlayer.playerId == playerId) {
						playerObservers [i].SetPowerOfType (powerName, desc, turn, worldPos, type);
					}
				}
			} else {
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (offLinePlayerObservers [i].thisPlayer.playerId == playerId) {
						offLinePlayerObservers [i].SetPowerOfType (powerName, desc, turn, worldPos, type);
					}
				}
			}
		}
	}
	public void RemovePowerOfType (int playerId, PowerType type)
	{
		if (includedPowerType.Contains (type)) {
			if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (playerObservers [i].thisPlayer.playerId == playerId) {
						playerObservers [i].RemovePowerOfType (type);
					}
				}
			} else {
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (offLinePlayerObservers [i].thisPlayer.playerId == playerId) {
						offLinePlayerObservers [i].RemovePowerOfType (type);
					}
				}
			}
		}
	}
	public void RefreshPowerOfType(int playerId, string msg, int turn, PowerType type)
	{
		if (includedPowerType.Contains (type)) {
			if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (playerObservers [i].thisPlayer.playerId == playerId) {
						playerObservers [i].RefreshPowerOfType (type, msg, turn);
					}
				}
			} else {
				for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
					if (offLinePlayerObservers [i].thisPlayer.playerId == playerId) {
						offLinePlayerObservers [i].RefreshPowerOfType (type, msg, turn);
					}
				}
			}
		}

	}
	/// <summary>
	/// Clears the manual hint hide and refreshes each player's panel without touching the turn
	/// banner.
	/// </summary>
	public void ManualRefreshContent ()
	{
		isDiceManualHide = false;
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
				playerObservers [i].RefreshPlayerContent ();
			} else {				
				offLinePlayerObservers [i].RefreshPlayerContent ();
			}
			
		}
	}
	public GameObject diceDragHelper;

	public void DisableDiceDragHelper ()
	{
		diceDragHelper.SetActive (false);
	}

	public void EnableDiceThrow ()
	{
		diceDragHelper.SetActive (true);
	}



	public void EnableDiceInstruction ()
	{
		// The hint object appears two seconds later, and only if the flags still allow it then.
		// The showing flag is set at once so that Update doesn't schedule it again every frame.
		StartCoroutine (WaitAndExecute (ActivateDiceInstructionObject, 2));
		isDiceInstructionShowing = true;
	}



	public RectTransform infoPanel;
	public Text infoTitle;
	public Text infoDesc;

	public void ShowInfo (string msgTitle, string descriptions)
	{
		infoTitle.text = msgTitle;
		infoDesc.text = descriptions;
		// Slides the panel in, holds it for two seconds, then slides it back out.
		StartCoroutine (DoInfoIn ());
	}
	[Header("Power View Properties")]
	public AnimationCurve alphaCurve;
	public AnimationCurve panelTranslateCurve;

	void PlayerControl_ladderAtThisPos ()
	{
        if(!GlobalProperties.isMultiplayer || !GlobalProperties.isFakeMultiplayer) {
            skipButton.SetActive(true);
        }
	}

	void PlayerControl_snakeAtThisPos ()
	{
		if(!GlobalProperties.isMultiplayer || !GlobalProperties.isFakeMultiplayer) {
            skipButton.SetActive(true);
        }
	}

	void OnTurnOver ()
	{
		// Coroutines can't start on an inactive object, hence the check. Panels refresh after 0.1
		// s and the dice helper returns after 2 s.
		if (this.gameObject.activeInHierarchy) {
			StartCoroutine (WaitAndExecute (RefreshCOntentData, 0.1f));
			StartCoroutine (WaitAndExecute (EnableDiceThrow, 2f));
		}
	}

	void RefreshCOntentData ()
	{
		isDiceManualHide = false;
		if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
			// In the multiplayer modes, the turn owner is compared with observer 0's player, the
			// local one.
			if (playerObservers [0].thisPlayer.playerId == GameManager.Instance.turnCounter) {
				turnInfoText.text = "It's your turn!";
			} else {
				turnInfoText.text = playerObservers [1].playerNameText.text + "'s Turn";
			}
		} else {
			// Against the AI, turn 0 is taken as the human player. Otherwise turnCounter also
			// serves as the index of the offline observer whose name is shown.
			if (GlobalProperties.isOnePlayerAI) {
				if (GameManager.Instance.turnCounter == 0) {
					turnInfoText.text = "It's your turn!";
				} else {
					turnInfoText.text = offLinePlayerObservers [GameManager.Instance.turnCounter].playerNameText.text + "'s Turn";
				}
			} else {
				turnInfoText.text = offLinePlayerObservers [GameManager.Instance.turnCounter].playerNameText.text + "'s Turn";
			}
		}
		turnInfoObject.SetActive (true);
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			if (GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer) {
				playerObservers [i].RefreshPlayerContent ();
			} else {
				offLinePlayerObservers [i].RefreshPlayerContent ();
			}
		}


	}


	/// <summary>
	/// Hides both the hint and the turn banner and clears the showing flag, so the hint can be
	/// scheduled again.
	/// </summary>
	void DisableDiceInstructionAuto ()
	{
		diceInstructionGo.SetActive (false);
        turnInfoObject.SetActive(false);
        isDiceInstructionShowing = false;
	}

	void Initialize ()
	{
		// The player whose id matches this client's multiplayer id becomes player. Every other one
		// is assigned to opponent, so the last of them wins if there are several.
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			PlayerControl player = GameManager.Instance.Players [i].GetComponent<PlayerControl> ();
			if (player.playerId == MultiPlayerManager.Instance.myID) {
				this.player = player;
			} else {
				this.opponent = player;
			}
		}
		playerObservers [0].InitializePlayerInfo (player, snlImages);
		playerObservers [1].InitializePlayerInfo (opponent, snlImages);
		playerObservers [0].SetPlayerInfo (DataManager.Instance.userDataContainer.playerConfig);
	}

	void InitializeFakePlayer ()
	{
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			PlayerControl player = GameManager.Instance.Players [i].GetComponent<PlayerControl> ();
			// In simulated play, the first player in the list is taken as local and every later
			// one as the opponent.
			if (i == 0) {
				this.player = player;
			} else {
				this.opponent = player;
			}
		}
		playerObservers [0].InitializePlayerInfo (player, snlImages);
		playerObservers [1].InitializePlayerInfo (opponent, snlImages);
		playerObservers [0].SetPlayerInfo (DataManager.Instance.userDataContainer.playerConfig);
		playerObservers [1].SetPlayerInfo (FakePlayer.instance.fakePlayerInfo);
	}

	void InitializeOffLinePlayer ()
	{
		// All offline panels are hidden first, so only as many as there are players get shown
		// again.
		for (int i = 0; i < offLinePlayerObservers.Length; i++) {
			offLinePlayerObservers[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
			PlayerControl player = GameManager.Instance.Players [i].GetComponent<PlayerControl> ();
            offLinePlayerObservers[i].gameObject.SetActive(true);
            offLinePlayerObservers [i].InitializePlayerInfo (player, snlImages);
		}
	}

	void ActivateDiceInstructionObject ()
	{
		if (isDiceInstructionShowing && !isDiceManualHide) {
			diceInstructionGo.SetActive (true);
		}
	}

	/// <summary>
	/// Calls axn once after the delay in scaled time, so freezing Time.timeScale also holds back
	/// pending calls.
	/// </summary>
	IEnumerator WaitAndExecute (System.Action axn, float seconds = 0.1f)
	{
		yield return new WaitForSeconds (seconds);
		axn ();
	}

	/// <summary>
	/// Over about one second the panel rises from its origin to 316 units up and fades in, with the
	/// two curves shaping the motion; Lerp clamps t, so overshooting i doesn't go past the ends.
	/// </summary>
	IEnumerator DoInfoIn ()
	{
		float rate = 1;
		float i = 0;
		CanvasGroup panel = infoPanel.GetComponent<CanvasGroup> ();
		while (i < 1) {
			i += rate * Time.deltaTime;
			infoPanel.anchoredPosition = Vector3.Lerp (Vector3.zero, Vector3.up * 316, panelTranslateCurve.Evaluate (i));
			panel.alpha = Mathf.Lerp (0, 1, alphaCurve.Evaluate (i));
			yield return 0;
		}
		yield return new WaitForSeconds (2);
		StartCoroutine (DoInfoOut ());
	}

	/// <summary>
	/// Plays the reverse of DoInfoIn: the panel moves from 316 units up back to its origin while
	/// fading out.
	/// </summary>
	IEnumerator DoInfoOut ()
	{
		float rate = 1;
		float i = 0;
		CanvasGroup panel = infoPanel.GetComponent<CanvasGroup> ();
		while (i < 1) {
			i += rate * Time.deltaTime;
			infoPanel.anchoredPosition = Vector3.Lerp (Vector3.up * 316, Vector3.zero, panelTranslateCurve.Evaluate (i));
			panel.alpha = Mathf.Lerp (1, 0, alphaCurve.Evaluate (i));
			yield return 0;
		}
	}
}
