/*
 * Runs a dice roll from input to result. The player drags the dice with the mouse, release turns
 * the last drag step into velocity and spin, and a coroutine chain waits for the dice to settle,
 * reads the face values and hands the total to GameManager. Before the drag is read, chest-power
 * lists on GameManager can take over the turn by opening a chest, moving the player backwards,
 * skipping the roll or forcing a six. In multiplayer, FixedUpdate samples the thrown dice's pose
 * in fixed-size batches that MultiPlayerManager sends, and receivers replay the batches in order
 * until a packet marked isLastState applies the count. AI and fake-player turns throw with random
 * forces instead of mouse input, and ResetDiceValues returns every clone to its resting spot for
 * the next throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.AchievementSystem;
using UnityEngine;

/// <summary>
/// Driven by Unity's Awake, Start, OnEnable, Update, FixedUpdate and OnDisable callbacks and by
/// three MultiPlayerManager events; every other member in this class is reached from those or
/// called from outside.
/// </summary>
public class DiceSwipeControl : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at whichever instance woke last; other code and SetDiceForThrow
	/// reach this component through it.
	/// </summary>
	public static DiceSwipeControl Instance;
	/// <summary>
	/// Count reported in place of the rolled total whenever isWishDice is true, both to GameManager
	/// and in the final network packet.
	/// </summary>
	public int wishDice = 100;
	public bool isWishDice;
	/// <summary>
	/// Prefab cloned by GenerateDice and GenerateSecondDice; Start copies its Dice component's
	/// isTriangularDice and isCowery flags, which decide whether diceClone2 is created, moved and
	/// counted.
	/// </summary>
	public GameObject orignalDice;
	/// <summary>
	/// Total of face values written by GetDiceCountAfterStoppingDice and read by GetDiceCount.
	/// </summary>
	public int diceCount;
	public bool isWalking;
	public Camera dicePlayCam;
	/// <summary>
	/// Gate for mouse input: raised by SetDiceForThrow and lowered by the throw or by any power
	/// branch that consumes the turn.
	/// </summary>
	public bool isDiceThrowable;
	public Transform trailRenderer;
	public GameObject DiceEnviorment;
	RaycastHit hit;
	public AnimationCurve diceCamCurveZ;
	public AnimationCurve diceCamCurveY;
	public AnimationCurve rotationCurve;
	public Transform diceInitPosition;
	public bool isDiceHelperDown;
	public bool isDiceHelperDrag;
	public bool isDiceHelperUp;
	/// <summary>
	/// Main dice, always created by GenerateDice; diceClone2 is the paired dice for triangular or
	/// cowery play, and diceClone3 is only reset when it is non-null.
	/// </summary>
	GameObject diceClone;
	GameObject diceClone2;
	GameObject diceClone3;
	/// <summary>
	/// Holds the screen position of the press, then ThrowDiceOnPosition replaces it with its world
	/// conversion, which AddForce uses as the second operand of its cross product.
	/// </summary>
	Vector3 initPosition;
	/// <summary>
	/// Viewport x of the press, 0 at the left edge and 1 at the right; SetNewDicePositionOnEnable
	/// uses it to pick a side offset.
	/// </summary>
	private float initXPosition;
	private float timeRate;
	public float diceThrowInit;
	/// <summary>
	/// Makes AI and fake-player throws place the dice once per throw; cleared again after each of
	/// those throws and in ResetDiceValues.
	/// </summary>
	private bool isDiceGenerated;
	private float previous_xReading;
	private float previous_yReading;
	public GUIText gui;
	internal bool isTriangularDice;
	private bool isCowery;
	public Transform diceCarrom;
	Vector3 currentCampPos;
	/// <summary>
	/// While true, RotateDice runs every frame from the control methods; raised in ClampDicePhysics
	/// and lowered once the count is applied.
	/// </summary>
	bool rotateTri;
	Vector3 diceClone1Rotation, diceClone2Rotation;
	/// <summary>
	/// Degrees already turned by RotateDice; rotation stops once it passes 180.
	/// </summary>
	float rotationCounter;

	/// <summary>
	/// Throw origin in world space: screen centre for AI and fake throws, a side offset from
	/// diceInitPosition for player throws.
	/// </summary>
	private Vector3 objectPosition;
	private Vector3 dir;

    //Shake detection variables
    int rpcInterval = 15;
    /// <summary>
    /// ShakeDetector tuning: averageTime scales the per-second blend of the gravity estimate,
    /// peakLevel is the acceleration threshold for a peak, and endCountTime is the quiet time that
    /// closes a shake.
    /// </summary>
    float averageTime = 0.5f, peakLevel=0.6f, endCountTime=0.6f;
    /// <summary>
    /// Resting spot of every clone between throws; Start puts it two units above and fourteen units
    /// beyond diceInitPosition.
    /// </summary>
    Vector3 initialDicePosition;
    /// <summary>
    /// Main dice position at the end of the previous DragDice call, the reference for both spin and
    /// forceCalc.
    /// </summary>
    Vector3 prevDicePos;
    /// <summary>
    /// Displacement of the main dice during the last DragDice call; AddForce clamps it and turns it
    /// into launch velocity.
    /// </summary>
    Vector3 forceCalc;
    //Data Sharing over network
    DiceData diceData;
    /// <summary>
    /// Switches FixedUpdate sampling on; AddForce raises it in multiplayer and GetDiceCount lowers
    /// it after sending the final packet.
    /// </summary>
    public bool catchDiceData;
    public float lastCatchTime;
    public GameObject secondDiceClone;
    public bool isTwoDicePlay;
    /// <summary>
    /// Receiver queue: null means no replay is running, so the next packet starts
    /// DiceThrowAnimation; packets that arrive during a replay are appended and still played.
    /// </summary>
    private List<DiceData> diceDatas;
    /// <summary>
    /// True while a remote roll is pending or replaying; raised in SetDiceForThrow and on the first
    /// received packet, cleared when a count is applied.
    /// </summary>
    public bool isPerformingNetworkDice;
    public float lastPingTime;

    /// <summary>
    /// Orientation that arrives with a network dice count; CorrectDiceInTime turns the main dice
    /// toward it.
    /// </summary>
    Vector3 targetAngle;
    #region SHAKE_DETECTION
    /// <summary>
    /// Running low-pass estimate of Input.acceleration, treated as gravity and subtracted from each
    /// reading.
    /// </summary>
    Vector3 averageAcceleration = Vector3.zero;
    /// <summary>
    /// lastPeak holds the previous reading's sign so only changes are counted; countPos and
    /// countNeg tally peaks of each sign during one shake.
    /// </summary>
    int shakeDir = 0, shakeCount = 0, countPos = 0, countNeg = 0, lastPeak = 0, firstPeak=0;
    bool counting = false;
    float timer = 0f;
    #endregion
    /// <summary>
    /// Unity runs every Awake before any Start, so Instance is already set when other components'
    /// Start methods use it.
    /// </summary>
    void Awake (){
		Instance = this;
	}

	void Start () {
		// Copied once; changing the prefab's flags later only takes effect for isTriangularDice,
		// which GenerateDice re-reads.
		isTriangularDice = orignalDice.GetComponent<Dice> ().isTriangularDice;
		isCowery = orignalDice.GetComponent<Dice> ().isCowery;
		// For example, with diceInitPosition at (0, -90, 5) the clones rest at (0, -88, 19).
		initialDicePosition = new Vector3 (diceInitPosition.position.x, diceInitPosition.position.y + 2f, diceInitPosition.position.z+14f);
        isDiceThrowable = false;
        // In single-player catchDiceData stays false, so FixedUpdate never samples.
        if (!GlobalProperties.isMultiplayer)
            catchDiceData = false;
    }

    void OnEnable()
    {
        // These subscriptions and the removals in OnDisable must stay paired; an extra
        // subscription would run the handler twice for each event.
        MultiPlayerManager.onNetworkDiceThrow += MultiPlayerManager_onNetworkDiceThrow;
        MultiPlayerManager.onNetworkDiceCount += MultiPlayerManager_onNetworkDiceCount;
        MultiPlayerManager.onNetworkDiceData += MultiPlayerManager_onNetworkDiceData;
    }

    void MultiPlayerManager_onNetworkDiceData(DiceData data, float ping)
    {
        // A null queue means this is the first packet of a roll: the turn timer stops, readiness
        // is zeroed and replay begins; later packets only join the queue.
        if(this.diceDatas==null)//The first network data;
        {
            Debug.Log("Dice Anim Started");
            MultiPlayerManager.Instance.StopTurnTimer();
            isPerformingNetworkDice = true;
            MultiPlayerManager.Instance.readyToPlayPlayers = 0;
            this.diceDatas = new List<DiceData>();
            this.diceDatas.Add(data);
            this.lastPingTime = ping;
            // Stopping by name before starting keeps at most one replay coroutine running.
            StopCoroutine("DiceThrowAnimation");
            StartCoroutine("DiceThrowAnimation");
        }
        else
        {
            Debug.Log("Dice Data Collected");
            this.diceDatas.Add(data);
        }
    }
	/// <summary>
	/// Stop the dice animation and
	/// clear the data if any.
	/// </summary>
	public void StopAllNetworkCoroutines()
	{
		// Clearing both the outgoing packet and the incoming queue means the next received packet
		// is treated as the first of a new roll.
		this.diceData = null;
		this.diceDatas = null;
		StopAllCoroutines ();
	}
    IEnumerator DiceThrowAnimation()
    {
        int index = 0;
        Debug.Log("Last Ping : "+this.lastPingTime);
        // The start is delayed in proportion to ping, reaching five seconds at 500 ms; for example
        // a 250 ms ping waits 2.5 s, and Mathf.Lerp clamps its factor, so pings above 500 still
        // wait 5 s.
        yield return new WaitForSeconds(Mathf.Lerp(0,5,this.lastPingTime/500));
        // Count is read on every pass, so packets appended while earlier ones play are reached
        // before the loop ends.
        while (index < this.diceDatas.Count)
        {
            // Yielding on the nested coroutine plays packets strictly one after another.
            yield return StartCoroutine(AnimateSingleDiceData(this.diceDatas[index]));
            ++index;
        }
        // Setting the queue back to null lets the next received packet start a new replay.
        this.diceDatas = null;
    }
    IEnumerator AnimateSingleDiceData(DiceData d)
    {
        // rate is chosen so that i goes from 0 to 1 over takenTime seconds, replaying the packet
        // at the speed it was recorded; a takenTime of 0 makes rate infinite, and the first frame
        // jumps to the last sample.
        float rate=1f/d.takenTime;
        float i = 0;
        // A packet with no samples, such as a final packet sent right after a full batch, skips
        // straight to the isLastState handling.
        while(i<1 && d.poss.Count>0)
        {
            // Both dice are made kinematic so physics does not move them between the poses
            // assigned below.
            if(!diceClone.rigidbody.isKinematic)
            {
                diceClone.rigidbody.isKinematic = true;
                secondDiceClone.rigidbody.isKinematic = true;
            }
            i += rate * Time.deltaTime;
            // Maps progress to a sample; with 15 samples and i at 0.5, index is (int)7.0 = 7, and
            // once i passes 1 Lerp clamps it to 14.
            int index = (int)Mathf.Lerp(0, d.poss.Count-1, i);
            this.diceClone.transform.position = CustomVector.GetVector(d.poss[index]);
            this.diceClone.transform.eulerAngles = CustomVector.GetVector(d.angles[index]);
            // The second dice's lists are read with the same index, so when they are filled they
            // must have as many entries as poss.
            if (d.possSecond.Count > 0)
            {
                this.secondDiceClone.transform.position = CustomVector.GetVector(d.possSecond[index]);
                this.secondDiceClone.transform.eulerAngles = CustomVector.GetVector(d.anglesSecond[index]);
            }
			yield return 0;
        }
        // Only the final packet carries the count; it ends the replay, hands the count to
        // GameManager, stops any triangular rotation and schedules a reset.
        if(d.isLastState)
        {
            this.isPerformingNetworkDice = false;
            this.diceClone.rigidbody.isKinematic = true;
            GameManager.Instance.SetDiceCount(d.diceCount);
            this.rotateTri = false;
            rotationCounter = 0;
            GameManager.Instance.isWalking = true;
            // The two-second delay leaves the settled dice on screen before ResetDiceValues moves
            // them back to the resting spot.
            Invoke("ResetDiceValues", 2f);
        }
    }

    public void FixedUpdate()
    {
        // Runs on the physics step, so one sample is taken per simulation step of the thrown dice.
        if (catchDiceData)
        {
            // The first sample of each packet stamps lastCatchTime, the start of that packet's
            // time span.
            if(diceData==null)
            {
                lastCatchTime = Time.time;
                this.diceData = new DiceData
                {
                    poss = new List<CustomVector>(),
                    angles = new List<CustomVector>(),
                    possSecond = new List<CustomVector>(),
                    anglesSecond = new List<CustomVector>()
                };
            }
            // Positions and Euler angles are stored as CustomVector, the form DiceData carries
            // over the network.
            diceData.poss.Add(CustomVector.GetCustomVector(diceClone.transform.position));
            diceData.angles.Add(CustomVector.GetCustomVector(diceClone.transform.eulerAngles));
            // Second-dice lists are filled only in two-dice play; otherwise they stay empty and
            // the receiver skips the second dice.
            if (isTwoDicePlay)
            {
                diceData.possSecond.Add(CustomVector.GetCustomVector(secondDiceClone.transform.position));
                diceData.anglesSecond.Add(CustomVector.GetCustomVector(secondDiceClone.transform.eulerAngles));
            }
            // Once rpcInterval samples are collected the packet is sent; with a 0.02 s step, the
            // first and fifteenth samples are 14 steps apart, so takenTime is about 0.28 s.
            if(diceData.poss.Count>=rpcInterval)
            {
                diceData.takenTime = Time.time - lastCatchTime;
                MultiPlayerManager.Instance.SendDiceData(diceData);
                // Dropping the reference makes the next FixedUpdate start a fresh packet.
                diceData = null;
            }
        }
    }
    void OnDisable()
    {
        // Removes exactly the handlers added in OnEnable, so a disabled component receives no
        // network dice events.
        MultiPlayerManager.onNetworkDiceThrow -= MultiPlayerManager_onNetworkDiceThrow;
        MultiPlayerManager.onNetworkDiceCount -= MultiPlayerManager_onNetworkDiceCount;
        MultiPlayerManager.onNetworkDiceData -= MultiPlayerManager_onNetworkDiceData;
    }
    void Update(){
		// All per-frame input and rotation work goes through ControlTheDice.
		ControlTheDice();
	}

	/// <summary>
	/// Sets the dice for throw and allow to roll the dice
	/// </summary>
	public void SetDiceForThrow(){		
		// Opens the gate for input; GameManager.isWalking is lowered because both control methods
		// ignore input while it is true.
		isDiceThrowable = true;
		GameManager.Instance.isWalking = false;
		BoardView.instace.wannaThrowDiceAfterExecution = false;
		// The extra-turn message shows once, because the flag is cleared straight after.
		if (GameManager.Instance.currentPlayer.isWantToPlayCrazzy6) {
			MainUIManager.instance.gamePlayMutliplayer.ShowInfo ("Crazzy 6", "One more turn for " + GameManager.Instance.currentPlayer.name);
		}
		GameManager.Instance.currentPlayer.isWantToPlayCrazzy6 = false;
		if (GlobalProperties.isMultiplayer) {
			// In multiplayer the roll is marked pending before any packet arrives, and
			// readyToPlayPlayers is set to the player count; the power branches in
			// OnlineDiceControll set it back to 0.
			Instance.isPerformingNetworkDice = true;
			MultiPlayerManager.Instance.isReadyToPlayGame = true;
			MultiPlayerManager.Instance.SendReadyToPlayGame ();
			MultiPlayerManager.Instance.CheckForTurnTimer ();
			MainUIManager.instance.gamePlayMutliplayer.EnableDiceThrow ();
			MultiPlayerManager.Instance.readyToPlayPlayers = GameManager.Instance.Players.Count;
		} else if (GlobalProperties.isFakeMultiplayer) {
			// Fake multiplayer runs its own turn timer, which ResetDiceValues, ThrowDiceOnPosition
			// and the fake throw stop.
			GameManager.Instance.StartFakeTurnTimer ();
		}
		GameManager.Instance.StartGameRequest ();
	}
	/// <summary>
	/// Resets the dice positions only for networking issue.
	/// </summary>
	public void ResetDicePositions()
	{
		// Same repositioning as ResetDiceValues, but it leaves isDiceGenerated, isTwoDicePlay and
		// the fake timer untouched.
		diceClone.transform.position = initialDicePosition;
		// Clearing constraints undoes the rotation and height freeze that ClampDicePhysics puts on
		// triangular dice.
		diceClone.rigidbody.constraints = RigidbodyConstraints.None;
		if(isTriangularDice || isCowery)
		{
			diceClone2.rigidbody.constraints = RigidbodyConstraints.None;
			diceClone2.transform.position = initialDicePosition;
		}
		if(isCowery && diceClone3 != null)
		{
			diceClone3.rigidbody.constraints = RigidbodyConstraints.None;
			diceClone3.transform.position = initialDicePosition;
		}
        secondDiceClone.transform.position = initialDicePosition;
        secondDiceClone.rigidbody.constraints = RigidbodyConstraints.None;
        // Kinematic at rest so the dice hang at the resting spot until the next drag or throw
        // releases them.
        diceClone.rigidbody.isKinematic = true;
        secondDiceClone.rigidbody.isKinematic = true;

    }
	/// <summary>
	/// Resets the dice value for next throw
	/// </summary>
	public void ResetDiceValues(){
        // Stops the fake turn timer so a reset between turns does not leave it running.
        if(GlobalProperties.isFakeMultiplayer) {
			GameManager.Instance.StopFakeTimer ();
		}
        diceClone.transform.position = initialDicePosition;
		// Constraints are cleared to undo the freeze from ClampDicePhysics before the next throw.
		diceClone.rigidbody.constraints = RigidbodyConstraints.None;
		if(isTriangularDice || isCowery)
		{
			diceClone2.rigidbody.constraints = RigidbodyConstraints.None;
			diceClone2.transform.position = initialDicePosition;
		}
		if(isCowery && diceClone3 != null)
		{
			diceClone3.rigidbody.constraints = RigidbodyConstraints.None;
			diceClone3.transform.position = initialDicePosition;
		}
        secondDiceClone.transform.position = initialDicePosition;
        secondDiceClone.rigidbody.constraints = RigidbodyConstraints.None;
        secondDiceClone.rigidbody.isKinematic = true;
        diceClone.rigidbody.isKinematic = true;
        // Clearing isDiceGenerated lets the next AI or fake throw place the dice again; clearing
        // isTwoDicePlay means the second dice stays out until the player's twoDiceCounter turns it
        // on again.
        isDiceGenerated = false;
        isTwoDicePlay = false;
    }
    #region DICE_GENERATION_AND_LOGIC

    public void GenerateDice(){
		// The old main clone is destroyed before a new one is made, so only one main dice exists
		// in the scene.
		if(diceClone != null){
			Destroy(diceClone);
		}
		diceClone = null;
		if(orignalDice.GetComponent<Dice>().isTriangularDice){			
			isTriangularDice = true;
		}
		// The paired dice is created first, only for triangular or cowery play.
		if(isTriangularDice || isCowery)
			GenerateSecondDice ();
		diceClone = Instantiate(orignalDice, initialDicePosition, Quaternion.identity) as GameObject;
		diceClone.transform.parent = DiceEnviorment.transform;
        // The second dice always starts two units to the right of the resting spot and is parented
        // to the same environment object.
        secondDiceClone= Instantiate(orignalDice, initialDicePosition+Vector3.right*2, Quaternion.identity) as GameObject;
        secondDiceClone.transform.parent = DiceEnviorment.transform;
    }

    void ControlTheDice(){
       // Multiplayer uses turn and readiness checks from MultiPlayerManager; every other mode uses
       // the local GameManager state.
       if(GlobalProperties.isMultiplayer)
        {
            OnlineDiceControll();
        }
       else
        {
            OfflineDiceControll();
        }
	}
	/// <summary>
	/// Control the dice in offline play
	/// </summary>
    private void OfflineDiceControll()
    {
        // Input and power checks run only while the player is not walking and a throw is allowed;
        // the rotation at the end runs regardless.
        if (!GameManager.Instance.isWalking && this.isDiceThrowable)
        {
            //ForRowMinus
            if (GameManager.Instance.chestPowerDataTemplate.rowMinusList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                ChestManager.Instance.OpenChestWithRowMinus();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                return;
            }

            //ForJumpBack
            if (GameManager.Instance.chestPowerDataTemplate.jumpBackList.Count(x => x.playerId == GameManager.Instance.currentPlayer.playerId) > 0)
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                ChestManager.Instance.OpenChestWithJumpBack();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                return;
            }
            // A subtractor entry for this turn is used up on this check; if none remain
            // afterwards, its icon is removed from the UI.
            var diceSubtractorIndex = GameManager.Instance.CheckForDiceSubtractor(GameManager.Instance.turnCounter);
            if (diceSubtractorIndex != -1)
            {
                int subtractVal = GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor[diceSubtractorIndex].subtract;
                GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor.RemoveAt(diceSubtractorIndex);
                var diceSubtractorIndexCheck = GameManager.Instance.CheckForDiceSubtractor(GameManager.Instance.turnCounter);

                if (diceSubtractorIndexCheck == -1)
                {
                    MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(GameManager.Instance.turnCounter, PowerType.DiceSubtractor);
                }

                // For example, standing on stair 10 with a subtract of 3 moves the player back to
                // stair 7; standing on stair 3 gives 0, which is not above 0, so no move happens
                // and the roll continues, with the entry already removed.
                int newPosition = GameManager.Instance.currentPlayer.currentStairPosition - subtractVal;
                if (newPosition > 0 && subtractVal > 0)
                {
                    //Reverse Play
                    MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                    // Raised here before the backward move and lowered again in SetDiceForThrow.
                    BoardView.instace.wannaThrowDiceAfterExecution = true;
                    GameManager.Instance.isReversePlay = true;
                    BoardView.instace.MoveManualFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, newPosition);

                    this.isDiceHelperDown = false;
                    this.isDiceThrowable = false;
                    ResetDiceValues();
                    return;
                }

            }

            //ForReverse Play
            var reverseValue = GameManager.Instance.GetReversePlayState(GameManager.Instance.currentPlayer.playerId);
            if (reverseValue != -1)
            {
                int subtractVal = reverseValue;
                int newPosition = GameManager.Instance.currentPlayer.currentStairPosition - subtractVal;
                if (newPosition > 0)
                {
                    //Reverse Play
                    MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                    BoardView.instace.wannaThrowDiceAfterExecution = true;
                    GameManager.Instance.isReversePlay = true;
                    BoardView.instace.MoveManualFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, newPosition);

                    this.isDiceHelperDown = false;
                    this.isDiceThrowable = false;
                    ResetDiceValues();
                    return;
                }

            }
            //ForRowMinus
            if (GameManager.Instance.chestPowerDataTemplate.rowMinusList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                ChestManager.Instance.OpenChestWithRowMinus();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                return;
            }

            //ForJumpBack
            if (GameManager.Instance.chestPowerDataTemplate.jumpBackList.Count(x => x.playerId == GameManager.Instance.currentPlayer.playerId)>0)
            {
                ChestManager.Instance.OpenChestWithJumpBack();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                return;
            }

            // Turn skip sets the count to 0 and play-six sets it to 6, both without a physical
            // throw; turn skip is checked first when a player is in both lists.
            if (GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                GameManager.Instance.SetDiceCount(0);
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                return;
            }
            else if (GameManager.Instance.chestPowerDataTemplate.playSixList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                GameManager.Instance.SetDiceCount(6);
                this.isDiceThrowable = false;
                this.isDiceHelperDown = false;
                ResetDiceValues();
                return;
            }
            // Any positive twoDiceCounter brings in the second dice and releases it to physics.
            if (GameManager.Instance.currentPlayer.twoDiceCounter > 0)
            {
                isTwoDicePlay = true;
                if (secondDiceClone != null) {
                    this.secondDiceClone.rigidbody.isKinematic = false;
                }
            }
            // In single-player against AI, the first player's turn is thrown by ThrowDiceForAI
            // instead of the mouse.
            if (GameManager.Instance.turnCounter == 1 && GlobalProperties.isOnePlayerAI)
            {
                ThrowDiceForAI();
                return;
            }

            // Records the press position before the button checks so the throw code has it on the
            // same frame.
            GetInitialMousePosition();
            // On the press frame GetMouseButtonDown and GetMouseButton are both true, so DragDice
            // runs twice: once snapping to the cursor, then once easing.
            if (Input.GetMouseButtonDown(0))
            {
                if (isDiceHelperDown)
                {
                    // Kinematic while dragging so the assigned positions are not overridden by
                    // gravity or collisions.
                    this.diceClone.rigidbody.isKinematic = true;
                    if (isTwoDicePlay)
                    {
                        this.secondDiceClone.rigidbody.isKinematic = true;
                    }
                    DragDice(true);
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (isDiceHelperDown)
                {
                    this.diceClone.rigidbody.isKinematic = true;
                    if (isTwoDicePlay)
                    {
                        this.secondDiceClone.rigidbody.isKinematic = true;
                    }
                    DragDice();
                }
            }
            // Release order matters: the last DragDice updates forceCalc, physics is turned back
            // on, the position is clamped, then the throw uses forceCalc.
            if (Input.GetMouseButtonUp(0))
            {
                if (isDiceHelperDown)
                {
                    this.isDiceHelperDown = false;
                    if (isTwoDicePlay)
                    {
                        this.secondDiceClone.rigidbody.isKinematic = false;
                    }
                    DragDice();
                    this.diceClone.rigidbody.isKinematic = false;
                    // The clamp is skipped only on turn 1 against AI, where input is not read at
                    // all.
                    if(!GlobalProperties.isOnePlayerAI || GameManager.Instance.turnCounter!=1)
                        ClampDicePos();
                    ThrowDiceOnPosition(GetCurrentMousePosition());
                }
            }
        }
        // Runs every frame so triangular dice keep turning after the throw, even though
        // isDiceThrowable is false by then.
        if(this.rotateTri)
        {
            RotateDice();
        }
    }

    private void OnlineDiceControll()
    {
        // Power branches run only while MultiPlayerManager reports readiness; each one zeroes
        // readyToPlayPlayers and stops the turn timer before returning.
        if (MultiPlayerManager.Instance.IsReadyToPlay())
        {
            if (GameManager.Instance.chestPowerDataTemplate.rowMinusList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                ChestManager.Instance.OpenChestWithRowMinus();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                MultiPlayerManager.Instance.StopTurnTimer();
                return;
            }

            //ForJumpBack
            if (GameManager.Instance.chestPowerDataTemplate.jumpBackList.Count(x => x.playerId == GameManager.Instance.currentPlayer.playerId) > 0)
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                ChestManager.Instance.OpenChestWithJumpBack();
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                MultiPlayerManager.Instance.StopTurnTimer();
                return;
            }
            //For The Dice Subtractor
            var diceSubtractorIndex = GameManager.Instance.CheckForDiceSubtractor(GameManager.Instance.turnCounter);
            if (diceSubtractorIndex != -1)
            {
                int subtractVal = GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor[diceSubtractorIndex].subtract;
                GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor.RemoveAt(diceSubtractorIndex);
                var diceSubtractorIndexCheck = GameManager.Instance.CheckForDiceSubtractor(GameManager.Instance.turnCounter);

                if (diceSubtractorIndexCheck == -1)
                {
                    MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(GameManager.Instance.turnCounter, PowerType.DiceSubtractor);
                }
                Debug.Log("dice sub....=============================>>>>>>>>>>>>");
                int newPosition = GameManager.Instance.currentPlayer.currentStairPosition - subtractVal;
                if (newPosition > 0 && subtractVal > 0)
                {
                    //Reverse Play
                    MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                    MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                    BoardView.instace.wannaThrowDiceAfterExecution = true;
                    GameManager.Instance.isReversePlay = true;
                    BoardView.instace.MoveManualFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, newPosition);

                    this.isDiceHelperDown = false;
                    this.isDiceThrowable = false;
                    ResetDiceValues();
                    MultiPlayerManager.Instance.StopTurnTimer();
                    return;
                }

            }
            //ForReverse Play
            var reverseValue = GameManager.Instance.GetReversePlayState(GameManager.Instance.currentPlayer.playerId);
            if (reverseValue != -1)
            {
                int subtractVal = reverseValue;
                int newPosition = GameManager.Instance.currentPlayer.currentStairPosition - subtractVal;
                if (newPosition > 0)
                {
                    //Reverse Play
                    MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                    MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                    BoardView.instace.wannaThrowDiceAfterExecution = true;
                    GameManager.Instance.isReversePlay = true;
                    BoardView.instace.MoveManualFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, newPosition);

                    this.isDiceHelperDown = false;
                    this.isDiceThrowable = false;
                    ResetDiceValues();
                    MultiPlayerManager.Instance.StopTurnTimer();
                    return;
                }
            }
            
        }
            

        // Only the player whose turn it is handles skip, play-six and mouse input here.
        if (MultiPlayerManager.Instance.IsMyTurn() && this.isDiceThrowable)
        {
            // Membership is checked against this device's myID rather than the current player's
            // id.
            if (GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Contains(MultiPlayerManager.Instance.myID))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                // The fixed count goes to the other players with a zero angle and is applied
                // locally, since no physical throw will produce it.
                MultiPlayerManager.Instance.SendDiceCount(0, Vector3.zero);
                GameManager.Instance.SetDiceCount(0);
                this.isDiceHelperDown = false;
                this.isDiceThrowable = false;
                ResetDiceValues();
                MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                MultiPlayerManager.Instance.StopTurnTimer();
                return;
            }
            else if (GameManager.Instance.chestPowerDataTemplate.playSixList.Contains(MultiPlayerManager.Instance.myID))
            {
                MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                MultiPlayerManager.Instance.SendDiceCount(6, Vector3.zero);
                GameManager.Instance.SetDiceCount(6);
                this.isDiceThrowable = false;
                this.isDiceHelperDown = false;
                ResetDiceValues();
                MultiPlayerManager.Instance.readyToPlayPlayers = 0;
                MultiPlayerManager.Instance.StopTurnTimer();
                return;
            }
            if (GameManager.Instance.currentPlayer.twoDiceCounter > 0)
                isTwoDicePlay = true;
            // Same walking and throwable gate as offline play, nested inside the turn check.
            if (!GameManager.Instance.isWalking && this.isDiceThrowable)
            {
                GetInitialMousePosition();
                if (Input.GetMouseButtonDown(0))
                {
                    if (isDiceHelperDown)
                    {
                        this.diceClone.rigidbody.isKinematic = true;
                        if(isTwoDicePlay)
                            this.secondDiceClone.rigidbody.isKinematic = true;
                        DragDice(true);
                        MainUIManager.instance.gamePlayMutliplayer.DisableDiceInstruction();
                    }
                }
                if (Input.GetMouseButton(0))
                {
                    if (isDiceHelperDown)
                    {
                        this.diceClone.rigidbody.isKinematic = true;
                        if (isTwoDicePlay)
                            this.secondDiceClone.rigidbody.isKinematic = true;
                        MainUIManager.instance.gamePlayMutliplayer.DisableDiceInstruction();
                        DragDice();
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (isDiceHelperDown)
                    {
                        // The turn timer and helper are stopped and isDiceThrowable is lowered at
                        // release, before the throw, so no second throw can start during this one.
                        MultiPlayerManager.Instance.StopTurnTimer();
                        MainUIManager.instance.gamePlayMutliplayer.DisableDiceDragHelper();
                        this.isDiceHelperDown = false;
                        this.isDiceThrowable = false;
                        MainUIManager.instance.gamePlayMutliplayer.DisableDiceInstruction();
                        DragDice();
                        this.diceClone.rigidbody.isKinematic = false;
                        if (isTwoDicePlay)
                            this.secondDiceClone.rigidbody.isKinematic = false;
                        if (!GlobalProperties.isOnePlayerAI || GameManager.Instance.turnCounter != 1)
                            ClampDicePos();
                        ThrowDiceOnPosition(GetCurrentMousePosition());
                    }
                }
            }
            if (this.rotateTri)
            {
                RotateDice();
            }
        }
    }

    /// <summary>
    /// Applies a remote throw: input is shut off, the pose is copied and velocity and spin are
    /// assigned with kinematic turned off, so the local simulation continues the remote throw.
    /// </summary>
    void MultiPlayerManager_onNetworkDiceThrow(DiceThrowData dData)
    {
        Debug.Log("Received Throw");
        this.isDiceHelperDown = false;
        this.isDiceThrowable = false;	
        this.diceClone.rigidbody.isKinematic = true;
        this.diceClone.rigidbody.isKinematic = false;
        this.diceClone.transform.position = CustomVector.GetVector(dData.dPos);
        this.diceClone.transform.eulerAngles = CustomVector.GetVector(dData.dAngle);
        this.diceClone.rigidbody.angularVelocity = CustomVector.GetVector(dData.dTorque);
        this.diceClone.rigidbody.velocity = CustomVector.GetVector(dData.dVelocity);
    }
    /// <summary>
    /// Ends a remote roll that reports its count directly, with the same effects as a final
    /// DiceData packet plus storing targetAngle.
    /// </summary>
    void MultiPlayerManager_onNetworkDiceCount(int diceCount,Vector3 v)
    {
        isPerformingNetworkDice =false;
        this.diceClone.rigidbody.isKinematic = true;
        this.targetAngle = v;
        GameManager.Instance.SetDiceCount(diceCount);
        this.rotateTri = false;
        rotationCounter = 0;
        GameManager.Instance.isWalking = true;
        Invoke("ResetDiceValues", 2f);
    }
    /// <summary>
    /// Turns the main dice from its current rotation to targetAngle over about 0.3 s;
    /// Quaternion.Lerp clamps i, so the last frame lands exactly on the target.
    /// </summary>
    IEnumerator CorrectDiceInTime()
    {
        float i = 0;
        float rate = 1 / 0.3f;
        var from = this.diceClone.transform.rotation;
        while(i<1)
        {
            i += rate*Time.deltaTime;
            this.diceClone.transform.rotation = Quaternion.Lerp(from, Quaternion.Euler(this.targetAngle), i);
            yield return 0;
        }
    }
    /// <summary>
    /// Clamps the dice pos.
    /// </summary>
    public void ClampDicePos() {
			// Release keeps the dice within three units of diceCarrom on x and z and between -94
			// and -90 in height, tighter than the five-unit box DragDice allows; a dice dragged to
			// carrom.x + 5 is pulled back to carrom.x + 3.
			var p = diceClone.transform.position;
        p.y = Mathf.Clamp(p.y, -94f, -90f);
			p.x = Mathf.Clamp (p.x, diceCarrom.position.x - 3f, diceCarrom.position.x + 3f);
			p.z = Mathf.Clamp (p.z, diceCarrom.position.z - 3f, diceCarrom.position.z + 3f);
			diceClone.transform.position = p;
        // The second dice is placed two units to the right of the clamped main dice.
        if(isTwoDicePlay)
                secondDiceClone.transform.position = p + Vector3.right * 2;
    }

    public void DragDice(bool isDown=false)
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = this.diceInitPosition.position.z + 20;
        // Depth grows with screen height: mouse y 150 gives 15, y 50 is raised to 12 and y 400 is
        // capped at 20, so higher on screen maps farther from the camera.
        Vector3 objectPos = this.dicePlayCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, Mathf.Clamp(mousePos.y / 10.0f, 12, 20)));
        objectPos.y = Mathf.Clamp(objectPos.y, -94f, -90f);
        objectPos.x = Mathf.Clamp(objectPos.x, this.diceCarrom.position.x - 5, this.diceCarrom.position.x + 5);
        objectPos.z = Mathf.Clamp(objectPos.z, this.diceCarrom.position.z - 5, this.diceCarrom.position.z + 5);
        // isDown snaps the dice to the cursor; otherwise it eases by Time.deltaTime * 10 of the
        // gap each frame, about one sixth at 60 fps.
        if (!this.isTriangularDice)
        {
            if(!isDown)
                this.diceClone.transform.position = Vector3.Lerp(this.diceClone.transform.position, objectPos,Time.deltaTime*10);
            else
                this.diceClone.transform.position = objectPos;
            // The spin comes from the frame's movement: its length is the angle and its direction,
            // with y and z doubled, is turned a quarter turn about y, swapping x and z and
            // negating one, to form the rotation axis.
            Vector3 force = this.prevDicePos - this.diceClone.transform.position;
            float mag = force.magnitude;
            force = force.normalized;
            Vector3 forceAfterRotation = new Vector3(force.x, force.y * 2, force.z * 2);
            forceAfterRotation = new Vector3(forceAfterRotation.z, forceAfterRotation.y, -forceAfterRotation.x);
            this.diceClone.transform.RotateAroundLocal(forceAfterRotation, mag);
            
            if(isTwoDicePlay)
            {
                // The second dice eases toward a spot two units right of the cursor target and
                // spins with the same axis and angle.
                secondDiceClone.transform.position= Vector3.Lerp(this.secondDiceClone.transform.position, objectPos+Vector3.right*2, Time.deltaTime*10);
                secondDiceClone.transform.RotateAroundLocal(forceAfterRotation, mag);
            }
            
        }
        else
        {
            if(!isDown)
                this.diceClone.transform.position = Vector3.Lerp(this.diceClone.transform.position, objectPos,Time.deltaTime*10);
            else
                this.diceClone.transform.position=objectPos;
            Vector3 force = this.prevDicePos - this.diceClone.transform.position;
            float mag = force.magnitude;
            force = force.normalized;
            Vector3 forceAfterRotation = new Vector3(force.x, force.y * 2, force.z * 2);
            forceAfterRotation = new Vector3(forceAfterRotation.z, forceAfterRotation.y, -forceAfterRotation.x);
            this.diceClone.transform.RotateAroundLocal(forceAfterRotation, mag);
            // The paired triangular dice is placed from the main dice's right vector; without
            // isDown it sits Time.deltaTime * 15 of that vector away, about a quarter at 60 fps.
            if(!isDown)
                this.diceClone2.transform.position = Vector3.Lerp(this.diceClone.transform.position, this.diceClone.transform.position + this.diceClone.transform.right,Time.deltaTime*15);
            else
                this.diceClone2.transform.position = this.diceClone.transform.position +this.diceClone.transform.right;
            this.diceClone2.transform.RotateAroundLocal(forceAfterRotation, mag);
        }
        // forceCalc is the displacement of this call alone, so a fast flick just before release
        // gives a fast throw.
        forceCalc = this.diceClone.transform.position -prevDicePos;
        this.prevDicePos = this.diceClone.transform.position;
    }

    void RotateDice()
    {
        // Both triangular dice turn at 100 degrees per second about x until more than 180 degrees
        // are done, about 1.8 s; diceClone2 must exist, which holds because only ClampDicePhysics
        // on triangular dice raises rotateTri.
        if(rotationCounter<=180)
        {
            diceClone.transform.Rotate(new Vector3(Time.deltaTime * 100, 0, 0));
            diceClone2.transform.Rotate(new Vector3(Time.deltaTime * 100, 0, 0));
            rotationCounter += Time.deltaTime*100;
        }
    }

    void ThrowDiceOnPosition(Vector3 newPosition)
    {
        if (GlobalProperties.isFakeMultiplayer) {
			GameManager.Instance.StopFakeTimer ();
		}
		
        // Converts the stored press position to world space with the dice camera; AddForce reads
        // it next.
        initPosition = dicePlayCam.ScreenToWorldPoint (initPosition);
        // Placement comes before AddForce so velocity is assigned to the dice at their final
        // starting spot.
        EnableTheDice();
        AddForce(newPosition);
        SoundManager.soundInstance.DiceSwipe();
		isDiceThrowable = false;
        // GetDiceCount is started by name, which lets DiceAI stop a running one by the same name.
        StartCoroutine("GetDiceCount");
    }

    Vector3 GetCurrentMousePosition()
    {
        #region CustomMouseScrListner
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = this.diceInitPosition.position.z + 20;
        // The depth clamp here is 10 to 50, wider than the 12 to 20 used while dragging.
        Vector3 objectPos = this.dicePlayCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, Mathf.Clamp(mousePos.y / 10.0f,10,50)));
        objectPos.y = Mathf.Clamp(objectPos.y, -114.5f, 100.0f);
        // The trail object follows the computed point, giving the swipe its visible track.
        this.trailRenderer.position = objectPos;
        #endregion
        return objectPos;
    }

    void GetInitialMousePosition()
    {
        if (Input.GetMouseButtonDown(0))
        {
            initPosition = Input.mousePosition;
            // Stored as a 0–1 viewport fraction so the side offset does not depend on screen
            // resolution.
            this.initXPosition = this.dicePlayCam.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.dicePlayCam.transform.position.z - 10)).x;
        }
    }

    /// <summary>
    /// Fake multiplayer throws through the delayed coroutine with network waits; the AI throws at
    /// once.
    /// </summary>
    void ThrowDiceForAI()
    {
        if (GlobalProperties.isFakeMultiplayer) {
			DiceFakePlayer ();
        } else {
			DiceAI ();
        }
    }

    IEnumerator SecondRPC()
    {
        yield return new WaitForSeconds(1f);
        // Captures the main dice's pose, velocity and spin one second into the throw, the same
        // fields MultiPlayerManager_onNetworkDiceThrow applies.
        MultiPlayerManager.Instance.SendDiceThrow(new DiceThrowData
        {
            dAngle = CustomVector.GetCustomVector(diceClone.transform.eulerAngles),
            dPos = CustomVector.GetCustomVector(diceClone.transform.position),
            dVelocity = CustomVector.GetCustomVector(diceClone.rigidbody.velocity),
            dTorque=CustomVector.GetCustomVector(diceClone.rigidbody.angularVelocity)
        });
    }
    void AddForce(Vector3 lastPosition)
    {
        // Spin is the cross product of the release and press points, scaled by 8000, so the spin
        // axis is perpendicular to both points.
        Vector3 forceFromTwoPoints = Vector3.Cross(lastPosition, initPosition) * 8000;
        this.diceClone.rigidbody.angularVelocity = forceFromTwoPoints;
        lastPosition.y += 12;
        // Limits the flick to length 10 before scaling by 10, capping launch speed at 100; a
        // displacement of 0.4 launches at 4 and one of 25 is clamped to 100.
        this.forceCalc = Mathf.Clamp(this.forceCalc.magnitude,0,10) * this.forceCalc.normalized;
        this.diceClone.rigidbody.velocity = this.forceCalc * 10;
        if(this.isTwoDicePlay)
        {
            // The second dice gets the same launch plus a random sideways integer from
            // UnityEngine.Random.Range(-20, 20), which never returns 20, so the pair spreads
            // apart.
            this.secondDiceClone.rigidbody.velocity = this.forceCalc * 10 + new Vector3(UnityEngine.Random.Range(-20,20),0,0);
        }
        if (this.isTriangularDice || isCowery)
        {
            // The paired dice shares the launch velocity and gets the spin as an impulse torque
            // rather than as an assigned angular velocity.
            this.diceClone2.rigidbody.velocity = this.forceCalc * 10;
            diceClone2.rigidbody.AddTorque(forceFromTwoPoints, ForceMode.Impulse);
        }
        #region MULTIPLAYER_DATA
        if (GlobalProperties.isMultiplayer) {
            // Sampling starts from the next FixedUpdate; readiness is zeroed so the power checks
            // in OnlineDiceControll do not run during the throw.
            this.catchDiceData = true;
            MultiPlayerManager.Instance.readyToPlayPlayers = 0;
        }
        #endregion
    }
    void EnableTheDice(bool isAi = false)
    {
        SetNewDicePositionOnEnable();
        if (this.isTriangularDice)
        {
            CalculateTriangularDicePosition();
        }
        // For AI throws with standard dice, the second dice is placed 1.5 units right of the main
        // dice's current spot, then the main dice moves to objectPosition, both unrotated.
        if (!this.isTriangularDice && !this.isCowery && isAi)
        {
            this.secondDiceClone.transform.position = this.diceClone.transform.position + Vector3.right * 1.5f;
            this.secondDiceClone.transform.rotation = Quaternion.identity;
            this.diceClone.transform.position = this.objectPosition;
            this.diceClone.transform.rotation = Quaternion.identity;
        }

        this.diceThrowInit = 0f;
    }

    void SetNewDicePositionOnEnable()
    {
        // Side offset from the press: viewport 0.2 gives +4 units and 0.8 gives -4, while exactly
        // 0.5 gives none; just either side of centre the sign flips, 0.49 giving +2.55 and 0.51
        // giving -2.55.
        if (this.initXPosition < 0.5f)
        {
            this.objectPosition.x = this.diceInitPosition.position.x + (1f - this.initXPosition) * 5;
        }
        else if (this.initXPosition > 0.5f)
        {
            this.objectPosition.x = this.diceInitPosition.position.x + -this.initXPosition * 5;
        }
        else
        {
            this.objectPosition.x = this.diceInitPosition.position.x;
        }
        this.objectPosition.z = this.diceInitPosition.position.z;
        this.objectPosition.y = this.diceInitPosition.position.y;
    }
    void CalculateTriangularDicePosition()
    {
        // Triangular dice start two units farther along x and z.
        this.objectPosition.x += 2;
        this.objectPosition.z += 2;
    }
    void DiceAI()
    {
        // A previous count coroutine is stopped first so two counts cannot run for one turn.
        StopCoroutine("GetDiceCount");
        // ResetDiceValues clears isTwoDicePlay, so its value is saved and restored around the
        // reset.
        bool twoDicePlay = isTwoDicePlay;
        ResetDiceValues();
        isTwoDicePlay = twoDicePlay;
        Debug.LogWarning("THROW DICE FOR AI");
        if (!isDiceGenerated) {
            // The AI throws from the point twenty units in front of the camera at the screen
            // centre.
            this.objectPosition = this.dicePlayCam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 20f));
            EnableTheDice(true);
            this.isDiceGenerated = true;
        }
        MainUIManager.instance.gamePlayMutliplayer.turnInfoObject.SetActive(false);
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.isKinematic = false;
        }
        this.diceClone.rigidbody.isKinematic = false;
        Vector3 targetPosition;
        // Target offset (+6, +2, -6) has length about 8.72, so the push direction is roughly
        // (0.69, 0.23, -0.69).
        targetPosition.x = this.objectPosition.x + 6;
        targetPosition.y = this.objectPosition.y + 2;
        targetPosition.z = this.objectPosition.z - 6;
        if (isTwoDicePlay)
        {
            this.secondDiceClone.transform.position = targetPosition;
        }
        // The main dice gets a random push magnitude from GlobalProperties.random.Next(2500,
        // 4000); the second dice, placed at the target, gets a weaker one from Next(500, 2000).
        this.diceClone.rigidbody.AddForce((targetPosition - this.objectPosition).normalized * GlobalProperties.random.Next(2500, 4000));
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.AddForce((targetPosition - this.objectPosition).normalized * GlobalProperties.random.Next(500, 2000));
        }
        // A fixed upward force lifts the dice, and the cross-product torque spins it.
        this.diceClone.rigidbody.AddForce(Vector3.up * 450f);
        this.diceClone.rigidbody.AddTorque(Vector3.Cross(targetPosition, this.objectPosition) * 1000f, ForceMode.Impulse);
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.AddTorque(Vector3.Cross(targetPosition, this.objectPosition) * 1000f, ForceMode.Impulse);
        }
        this.isDiceThrowable = false;
        this.isDiceGenerated = false;
        StartCoroutine("GetDiceCount");
    }

    void DiceFakePlayer()
    {
        this.isDiceThrowable = false;
        StartCoroutine(ThrowDiceOnBehalfFakePlayer());
    }

    void GenerateSecondDice()
    {
        if (diceClone2 != null)
        {
            Destroy(this.diceClone2);
        }
        diceClone2 = null;
        diceClone2 = Instantiate(orignalDice, initialDicePosition, Quaternion.identity) as GameObject;
        diceClone2.transform.parent = DiceEnviorment.transform;
    }

    void SetInitialCameraPositionOnDiceCount()
    {
        currentCampPos = dicePlayCam.transform.position;
    }


    /// <summary>
    /// Waits a random 0.5 to 2 s, then waits for the network; it gives up without throwing when the
    /// total disconnect time passes realiableNetworkWaitTime, before or after the wait loop.
    /// </summary>
    IEnumerator ThrowDiceOnBehalfFakePlayer()
    {
		GameManager.Instance.StartFakeTurnTimer ();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
		while (!MultiPlayerManager.isNetworkAvailable) {
			if (MultiPlayerManager.totalNetworkTimeOfDisconnect > MultiPlayerManager.realiableNetworkWaitTime) {
				yield break;
			}
			yield return 0;
		}

		if (MultiPlayerManager.totalNetworkTimeOfDisconnect > MultiPlayerManager.realiableNetworkWaitTime) {
			yield break;
		}
		if (!isDiceGenerated) {
			this.objectPosition = this.dicePlayCam.ScreenToWorldPoint (new Vector3 (Screen.width / 2, Screen.height / 2, 20f));
			EnableTheDice (true);
			this.isDiceGenerated = true;
		}
		// The fake timer stops only once the throw goes ahead; on the early exits it keeps
		// running.
		GameManager.Instance.StopFakeTimer ();
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.isKinematic = false;
        }
        this.diceClone.rigidbody.isKinematic = false;
        Vector3 newPosition;
        newPosition.x = this.objectPosition.x + 6;
        newPosition.y = this.objectPosition.y + 2;
        newPosition.z = this.objectPosition.z - 6;
        if(isTwoDicePlay)
        {
            this.secondDiceClone.transform.position = newPosition;
        }

        // Same aim as DiceAI, but both dice get push magnitudes from
        // GlobalProperties.random.Next(1000, 2500).
        this.diceClone.rigidbody.AddForce((newPosition - this.objectPosition).normalized * GlobalProperties.random.Next(1000, 2500));
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.AddForce((newPosition - this.objectPosition).normalized * GlobalProperties.random.Next(1000, 2500));
        }
        this.diceClone.rigidbody.AddForce(Vector3.up * 450f);
        this.diceClone.rigidbody.AddTorque(Vector3.Cross(newPosition, this.objectPosition) * 1000f, ForceMode.Impulse);
        if (isTwoDicePlay)
        {
            this.secondDiceClone.rigidbody.AddTorque(Vector3.Cross(newPosition, this.objectPosition) * 1000f, ForceMode.Impulse);
        }
        this.isDiceThrowable = false;
        this.isDiceGenerated = false;
        StartCoroutine("GetDiceCount");
    }
    #endregion
    /// <summary>
    /// Waits for the given time, then executes the action.
    /// </summary>
    /// <param name="axn">Action to execute.</param>
    /// <param name="val">Value passed to the action.</param>
    /// <param name="time">Time to wait.</param>
    IEnumerator WaitAndExecute(Action<int> axn, int val, float time = 0.5f)
    {
        yield return new WaitForSeconds(time);
        axn(val);

    }
    #region STEP1_CALLED_BY_GET_DICE_COUNT
    IEnumerator WaitForDiceStop()
    {
        // The one-second delay lets the dice fly before the speed checks begin.
        yield return new WaitForSeconds(1);
        Rigidbody rg = diceClone.rigidbody;
        // Only linear speed is tested, against 0.05; dice are awaited one after another, main dice
        // first, then the second dice, then the paired dice.
        while (rg.velocity.magnitude > 0.05f)
        {
            yield return 0;
        }
        if (isTwoDicePlay)
        {
            Rigidbody rg2 = secondDiceClone.rigidbody;
            while (rg2.velocity.magnitude > 0.05f)
            {
                yield return 0;
            }
        }
        if (isTriangularDice || isCowery)
        {
            Rigidbody rg2 = diceClone2.rigidbody;
            while (rg2.velocity.magnitude > 0.05f)
            {
                yield return 0;
            }
        }
        yield return 0;
    }
    #endregion
    #region STEP2_CALLED_BY_GET_DICE_COUNT
    IEnumerator ClampDicePhysics()
    {
        if (isTriangularDice)
        {
            // Triangular dice are lifted one unit and frozen in height and z rotation so
            // RotateDice can turn them in place.
            diceClone.transform.Translate(0, 1, 0);
            diceClone2.transform.Translate(0, 1, 0);
            diceClone.rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
            diceClone2.rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
            diceClone1Rotation = diceClone.transform.eulerAngles;
            diceClone2Rotation = diceClone2.transform.eulerAngles;
            // Records each dice's angles with x turned a half turn.
            diceClone1Rotation.x += 180;
            diceClone2Rotation.x += 180;
            rotateTri = true;
            // This wait depends on frame rate: 240 frames' worth of the current delta, about 4 s
            // at 60 fps and 8 s at 30 fps.
            yield return new WaitForSeconds(Time.deltaTime * 240);

        }
        yield return 0;
    }
    IEnumerator CameraMotionAfterStoppingTheDice()
    {
        timeRate = 0.001f;
        float startTime = Time.time;
        Vector3 risePosition = dicePlayCam.transform.position;
        // The camera ends twenty units above the dice, over diceCarrom, looking at a point half a
        // unit behind it.
        Vector3 setPosition = new Vector3(diceCarrom.position.x, diceClone.transform.position.y + 20f, diceCarrom.position.z + 0.1f);
        Quaternion initRotation = dicePlayCam.transform.rotation;
        Quaternion endRotation = Quaternion.LookRotation(new Vector3(diceCarrom.position.x, diceCarrom.position.y, diceCarrom.position.z - 0.5f) - setPosition);
        // rate 1/1.5 makes the move take about 1.5 s; the three curves shape z, height and
        // rotation separately while x stays put.
        float rate = (1) / 1.5f;
        float i = 0;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            float z = Mathf.Lerp(risePosition.z, setPosition.z, diceCamCurveZ.Evaluate(i));
            float y = Mathf.Lerp(risePosition.y, setPosition.y, diceCamCurveY.Evaluate(i));
            dicePlayCam.transform.position = new Vector3(dicePlayCam.transform.position.x, y, z);
            dicePlayCam.transform.rotation = Quaternion.Lerp(initRotation, endRotation, rotationCurve.Evaluate(i));
            yield return 0;
        }
        yield return new WaitForSeconds(0.3f);
    }
    IEnumerator GetDiceCountAfterStoppingDice()
    {
        // The shared Dice instance is zeroed and counted first; the total below comes from the
        // clones' own Dice components.
        Dice.Instance.diceCount = 0;
        Dice.Instance.GetDiceCount();
        if (isTriangularDice)
        {
            // Triangular rolls add both dice; standard rolls add the second dice only in two-dice
            // play, and for cowery dice neither branch assigns diceCount.
            diceCount = diceClone.GetComponent<Dice>().GetDiceCount() + diceClone2.GetComponent<Dice>().GetDiceCount();
        }
        if(!isTriangularDice && !isCowery)
        {
            diceCount = diceClone.GetComponent<Dice>().GetDiceCount();
            if(isTwoDicePlay)
                diceCount += secondDiceClone.GetComponent<Dice>().GetDiceCount();
        }
        yield return new WaitForSeconds(0.2f);
    }
    #endregion
    /// <summary>
    /// Gets the dice count. This method is responsible for getting the dice counts.
    /// </summary>
    /// <returns>The dice count.</returns>

    IEnumerator GetDiceCount()
    {
        // Steps run in order: settle, triangular freeze, half-second pause, count; then the result
        // is sent or applied, and two seconds later everything is reset.
        Debug.LogWarning ("GET DICE COUNT");
        SetInitialCameraPositionOnDiceCount ();
        yield return StartCoroutine (WaitForDiceStop ());
        yield return StartCoroutine (ClampDicePhysics ());
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine (GetDiceCountAfterStoppingDice());

		if (GlobalProperties.isMultiplayer) {
			// A packet may still hold fewer than rpcInterval samples since the last send; those go
			// out with the final flag, or an empty one is made.
			if (diceData == null) {
				this.diceData = new DiceData () {
					poss = new List<CustomVector> (),
					angles = new List<CustomVector> (),
					possSecond = new List<CustomVector> (),
					anglesSecond = new List<CustomVector> ()
				}; 
			}
			diceData.isLastState = true;
			// The wish count replaces the rolled count in the packet, the same substitution
			// applied locally below.
			if (!isWishDice) {
				diceData.diceCount = diceCount;
			} else {
				diceData.diceCount = this.wishDice;
			}
			MultiPlayerManager.Instance.SendDiceData (diceData);
			diceData = null;
			// Sampling stops after the final packet so FixedUpdate does not start a new one while
			// the dice rest.
			this.catchDiceData = false;
			AchievementManager.Instance.SetPropertyValue ("DiceThrow", 1);
		}
		if (!isWishDice) {
			GameManager.Instance.SetDiceCount ((int)diceCount);
			SetGameStateForDiceCount ((int)diceCount);
		} else {
			GameManager.Instance.SetDiceCount ((int)wishDice);
			// With a wish count, GameManager gets wishDice while the total stored through
			// DataManager is still the rolled diceCount.
			SetGameStateForDiceCount ((int)diceCount);
		}
		GameManager.Instance.isWalking = true;
		// The reset waits two seconds, matching the delay receivers use after applying a count.
		yield return new WaitForSeconds (2f);
		ResetDiceValues();
		this.rotateTri = false;
		rotationCounter = 0;
    }
    void SetGameStateForDiceCount(int diceCount)
    {
        DataManager.Instance.SetTotalDiceCount(diceCount);
    }

    bool ShakeDetector(){
        Vector3 acceleration = Input.acceleration;
        // Blends toward the reading by averageTime * deltaTime each frame, about 0.008 at 60 fps,
        // so the average follows slow changes such as gravity.
        averageAcceleration = Vector3.Lerp(averageAcceleration, acceleration, averageTime * Time.deltaTime);
        //remove the gravity influence from the acceleration reading. (assuiming gravity is in -y direction.. so removing it..)
        acceleration -= averageAcceleration;
        //reset the variable..
        int peak = 0;
        // Readings above +0.6 or below -0.6 on y become peaks of +1 or -1; anything between is 0.
        if (acceleration.y>peakLevel)
        {
            peak = 1;
        }
        if (acceleration.y <  -peakLevel)
        {
            peak = -1;
        }

        // Repeated equal readings return early, so only changes of sign or to zero are handled
        // below.
        if (peak == lastPeak)
        {
            return false;
        }
        lastPeak = peak;
       
        // A new peak restarts the quiet timer and adds to its sign's count; the first peak of a
        // shake fixes its direction.
        if (peak != 0)
        {
            timer = 0;
            if (peak > 0)
                countPos++;
            else
                countNeg++;
            if (!counting)
            {
                counting = true;
                firstPeak = peak;
            }
        }
        else
        {
            if (counting)
            {
                timer += Time.deltaTime;
                // After endCountTime of quiet the shake ends: shakeCount takes the larger tally,
                // counters reset, and the method reports true once.
                if (timer > endCountTime)
                {
                    counting = false;
                    shakeDir = firstPeak;
                    if (countPos > countNeg)
                        shakeCount = countPos;
                    else
                        shakeCount = countNeg;

                    countPos = 0;
                    countNeg = 0;
                    timer = 0;
                    
                    return true;
                }
            }
        }
        return false;
    }
}
