/*
 * Moves one player's character along a 100-square stair of waypoints and plays out snakes, ladders
 * and the finish. StartMoving starts MoveTowards, which adds the dice count to oldTarget and walks
 * the character frame by frame until OnTriggerEnter reaches the target and sets the shared static
 * isTarget. After a two second wait it either advances the turn or leaves newSnakeTargetPos or
 * newLadderTargetPos set for a snake or ladder sequence. FallDownAfterSnakeEat, and the ladder
 * pair ChangePositionAffterLadder and PlayerDown, reset currentPos and oldTarget and finish
 * through AfterSnakeOrLadder. Once GameManager flags the game finished, Update walks the character
 * onto the winning terrace.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterControl : MonoBehaviour
{
	public Animator characterAnimator;
	public GameObject camera;
	public Transform Stair;

	public SandLGenration sandlObj;
	/// <summary>
	/// Index 0 holds null and indices 1 to 100 hold the stair's children, so WayPoints[n] is square
	/// n. The children of each square's first child are picked by GameManager.turnCounter.
	/// </summary>
	public List<Transform> WayPoints;
	Vector3 moveDirection = Vector3.zero;

	public Transform tempParent;
	public ClimbAnimationControl playerClimbController;

	public bool isMoveOver = false;

	internal CharacterController controller;
	/// <summary>
	/// targetPos is the square this move ends on. currentPos rises by one on each trigger entered.
	/// </summary>
	internal int targetPos;
	internal int currentPos;
	internal Transform thisTransform;
	internal bool isMyTurn;
	internal bool isGameGoingOn;
	internal int newSnakeTargetPos;
	internal int newLadderTargetPos;

	/// <summary>
	/// Square where the last move or snake or ladder ended; the next dice count is added to it.
	/// </summary>
	int oldTarget;
	int lookPos;

	/// <summary>
	/// Static, so every CharacterControl shares one arrival flag. MoveTowardsTheTarget loops until
	/// it is true and clears it afterwards.
	/// </summary>
	public static bool isTarget = false;

	RaycastHit hit;

	public static CharacterControl Instance = null;

	void Awake() {
		Instance = this;
	}
	void Start ()
	{
		Stair = GameManager.Instance.stairs.transform;
		tempParent = GameManager.Instance.temporaryParent.transform;
		sandlObj = GameManager.Instance.sAndLObject;

		controller = transform.GetComponent<CharacterController> ();

		winnigPosEntry = GameManager.Instance.winingPosEntry;
		winningPos = GameManager.Instance.winingPos;
		// The null entry shifts the list so that list index equals square number; for example,
		// Stair child 0 becomes square 1.
		WayPoints.Add (null);
		thisTransform = this.transform;
		for (int i = 0; i < 100; i++) {
			WayPoints.Add (Stair.GetChild (i));
		}
		cameraOrbitObject = GameObject.Find ("terraceMidPointFollower").transform;
	}

	/// <summary>
	/// currentPos is incremented after the target check. A move from 10 with a dice of 4 ends with
	/// currentPos at 14 when the collider under WayPoints[14] is entered.
	/// </summary>
	void OnTriggerEnter (Collider Other)
	{
		if (Other.transform.parent.Equals (WayPoints [targetPos].transform)) {

			// currentPos is still one short here, so ImmediateLookAt() faces this player's slot on
			// the target square. With a snake flagged, the character faces the first child of the
			// square after the target instead.
			if (!isThereSnakeOrLadder) {
				ImmediateLookAt ();
			} else {
				int i = targetPos + 1;
				Debug.Log ("snake available");
				ImmediateLookAt (WayPoints [i].GetChild (0).transform.position);
			}
			isTarget = true;
		}
		currentPos++;
		GameManager.Instance.setTagLabel(currentPos);
		lookPos++;
	}
	public Transform winnigPosEntry;
	public Transform winningPos;
	bool enteredTerrace;
	public bool isFinished;
	public bool reachedWinPoint;
	Transform cameraOrbitObject;
	void Update() {

		// Runs only after the game is finished and until this character reaches the winning point.
		// The character first walks to the terrace entry at 0.15 units a frame; only the one whose
		// turn it is then goes on to winningPos.
		if (!reachedWinPoint && GameManager.Instance.isFinished) {
			if (!enteredTerrace) {
				camera.GetComponent<CameraScenematic> ().cameraMode = CameraScenematic.CameraMode.None;
				thisTransform.LookAt (winnigPosEntry);
				controller.Move (thisTransform.forward * 0.15f);
				if (Vector3.Distance (thisTransform.position, winnigPosEntry.position) < 1) {
					enteredTerrace = true;
				}
			}

			if (enteredTerrace && isMyTurn) {
				// The target keeps the character's own height, so both the facing and the 0.5 unit
				// distance check ignore vertical offset.
				thisTransform.LookAt (new Vector3 (winningPos.position.x, base.transform.position.y, winningPos.position.z));
				controller.Move (thisTransform.forward * 0.08f);
				if (Vector3.Distance (thisTransform.position, new Vector3 (winningPos.position.x, base.transform.position.y, winningPos.position.z)) < 0.5f && !reachedWinPoint) {
					characterAnimator.SetTrigger("stop");
					characterAnimator.SetBool ("IsWalking", false);
					characterAnimator.SetTrigger ("IsWin");
					reachedWinPoint = true;
					transform.GetComponent<CharacterController> ().enabled = false;
					StartCoroutine ("jumpingJapangg");
				}
			}

			// Eases the scale toward (3,3,3) for as long as the finish walk runs.
			transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (3, 3, 3), Time.deltaTime * 0.25f);
		}
	}
	/// <summary>
	/// Steps the character once per frame until OnTriggerEnter sets isTarget, then waits half a
	/// second and clears the snake flag and isTarget for the next move.
	/// </summary>
	IEnumerator MoveTowardsTheTarget ()
	{
		bool stopped = false;
		while (!isTarget) {

			lookPos = currentPos + 1;
			// On the last step onto a snake square, the character heads for that square's first
			// child; otherwise it heads for this player's slot on the next square.
			if (isThereSnakeOrLadder && (targetPos - currentPos) == 1) {
				thisTransform.LookAt (WayPoints [lookPos].transform.GetChild (0).transform);
			} else {
                thisTransform.LookAt(WayPoints[lookPos].transform.GetChild(0).GetChild(GameManager.Instance.turnCounter).transform);
			}
			thisTransform.eulerAngles = new Vector3 (0, thisTransform.eulerAngles.y, 0);
			moveDirection = thisTransform.forward * 0.12f;
			// Adds a downward component each frame, for example about 0.33 at 60 frames per
			// second.
			moveDirection.y -= 20 * Time.deltaTime;
			// The stop trigger fires once, one square short of the target, but never on a move to
			// square 100.
			if (currentPos == targetPos - 1 && !stopped && targetPos != 100) {
				characterAnimator.SetTrigger ("stop");
				stopped = true;
			}
			controller.Move (moveDirection);

			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);
		// On square 100 IsWalking stays set; Update clears it when the winning point is reached.
		if (currentPos != 100) {
			characterAnimator.SetBool ("IsWalking", false);
		}

		isThereSnakeOrLadder = false;
		isTarget = false;
		yield return 0;
	}
	/// <summary>
	/// Waits two seconds of frame time between arriving and the snake or ladder check.
	/// </summary>
	IEnumerator WaitForTimeRate ()
	{
		float timeRate = 0;
		while (timeRate < 2f) {
			timeRate += Time.deltaTime;
			yield return 0;
		}
		yield return 0;
	}

	int tempPos;
	/// <summary>
	/// Order matters: the two checks read the targetPos that SetTargetPosition has just set.
	/// PlaySnakeOrLadderAnimation fills the new target fields that
	/// SetNewTargetForSnakeAndLadderPosition then tests.
	/// </summary>
	IEnumerator MoveTowards ()
	{
		yield return new WaitForSeconds(1);
		if (!isFinished) {
			SetTargetPosition ();
			CheckForGameFinished ();
			CheckForSnakeOrLadder ();
			// A dice count of zero marks the target as reached, so the walk loop exits without
			// moving.
			if (DiceSwipeControl.Instance.diceCount == 0) {
				isTarget = true;
			}
			SetCameraForPlayerMovement ();
			yield return StartCoroutine (MoveTowardsTheTarget ());
			yield return StartCoroutine (WaitForTimeRate ());
			PlaySnakeOrLadderAnimation ();
			SetNewTargetForSnakeAndLadderPosition ();
			// Any finished move that doesn't end on square 100 hands back the turn by clearing
			// isMyTurn and raising isMoveOver.
			if (currentPos != 100) {
				isMyTurn = false;	
				Debug.Log (isMyTurn + " my turn");
				isMoveOver = true;
			}
		}
	}

	/// <summary>
	/// Advances the turn here only when neither a snake nor a ladder starts on the landing square.
	/// Otherwise the snake or ladder sequence advances it through AfterSnakeOrLadder.
	/// </summary>
	void SetNewTargetForSnakeAndLadderPosition ()
	{
		if (newLadderTargetPos == 0 && newSnakeTargetPos == 0) {			
			GameManager.Instance.isWalking = false;
			ImmediateLookAt ();
			oldTarget = currentPos;
			AfterTargetCameraMovment ();
			GameManager.Instance.turnGenrator ();
			StartGameRequest ();
		}
	}
    void PlaySnakeOrLadderAnimation ()
	{
		// Each lookup yields a destination square or zero. The results stay in the fields that
		// FallDownAfterSnakeEat and ChangePositionAffterLadder read.
		newSnakeTargetPos = sandlObj.CheckForSnakePostion (currentPos);
		if (newSnakeTargetPos > 0) {
			AnimationController.instance.SnakeAtPosition ();
		}
		newLadderTargetPos = sandlObj.CheckForLadderPostion (currentPos);
		if (newLadderTargetPos > 0) {
			AnimationController.instance.LadderAtPosition ();
		}
	}
	void SetCameraForPlayerMovement ()
	{
		// Camera mode None, which Update sets during the finish, is left alone.
		if (CameraScenematic.instance.cameraMode != CameraScenematic.CameraMode.None) {
			CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
			// Mechanisms 1 and 2 frame from six squares back to beyond the target; moving from 10
			// to 14 gives 4 and 14 + 2 + 1 = 17. Other mechanisms run from six squares past the
			// target back to the current square, giving 20 and 10. Both ends are clamped to 1..99.
			if (CameraScenematic.instance.walkCycleMechanism == 2 || CameraScenematic.instance.walkCycleMechanism == 1) {
				CameraScenematic.instance.SetFromAndToPosOfWalkCycleVector (Mathf.Clamp (currentPos - 6, 1, 99), Mathf.Clamp (targetPos + (targetPos - currentPos) / 2 + 1, 1, 99));
			} else {
				CameraScenematic.instance.SetFromAndToPosOfWalkCycleVector (Mathf.Clamp (targetPos + 6, 1, 99), Mathf.Clamp (currentPos, 1, 99));
			}
		}
	}
	/// <summary>
	/// Only the snake lookup is made at targetPos. A positive result flags isThereSnakeOrLadder,
	/// which steers the last step and the arrival facing.
	/// </summary>
	void CheckForSnakeOrLadder ()
	{
		tempPos = SandLGenration.Instance.CheckForSnakePostion (targetPos);
		if (tempPos > 0) {
			isThereSnakeOrLadder = true;
			Debug.Log (tempPos + " s or l " + isThereSnakeOrLadder);
		}
	}
	void SetTargetPosition ()
	{
		isGameGoingOn = true;
		// With oldTarget 95, a dice of 4 targets 99. A dice of 7 gives 102, which is over 100, so
		// targetPos falls back to 95 and isTarget is set so the character never walks.
		targetPos = oldTarget + DiceSwipeControl.Instance.diceCount;
		if (DiceSwipeControl.Instance.diceCount != 0 && targetPos <= 100) {
			characterAnimator.SetBool ("IsWalking", true);
		}
		lookPos = currentPos + 1;
		if (targetPos > 100) {
			targetPos = oldTarget;
			isTarget = true;
		}
	}
	void CheckForGameFinished ()
	{
		// As soon as a move targets square 100, the other players' CharacterControl,
		// CharacterController and CharacterMotor components are switched off. The finished flags
		// also need currentPos to be 100.
		if (targetPos == 100) {
			for (int i = 0; i < GameManager.Instance.Players.Count; i++) {
				if (GameManager.Instance.Players [i].transform != transform) {
					GameManager.Instance.Players [i].GetComponent<CharacterControl> ().enabled = false;	
					GameManager.Instance.Players [i].GetComponent<CharacterController> ().enabled = false;	
					GameManager.Instance.Players [i].GetComponent<CharacterMotor> ().enabled = false;	
				}
			}
		}
		if (targetPos == 100 && currentPos == 100) {
			isFinished = true;
			GameManager.Instance.isFinished = true;
			Debug.Log (isFinished + " " + GameManager.Instance.isFinished);
		}
	}

	/// <summary>
	/// Shared end of the snake and ladder sequences: unless this character has finished, it syncs
	/// oldTarget with the landing square and advances the turn.
	/// </summary>
	void AfterSnakeOrLadder ()
	{
		if (!isFinished) {
			GameManager.Instance.isWalking = false;
			ImmediateLookAt ();
			oldTarget = currentPos;
			GameManager.Instance.turnGenrator ();				
			AfterTargetCameraMovment ();
			StartGameRequest ();
			Vector3 wp = GameManager.Instance.Players [GameManager.Instance.turnCounter].transform.position;
		}
	}

	/// <summary>
	/// True only when the character stands on its target and that square starts a snake or a
	/// ladder.
	/// </summary>
	public bool IsThereSnakeOrLadder ()
	{
		if (currentPos != targetPos)
			return false;

		if (sandlObj.CheckForSnakePostion (currentPos) > 0) {
			return true;
		}
		if (sandlObj.CheckForLadderPostion (currentPos) > 0) {
			return true;
		}
		return false;
	}

	IEnumerator FallDownAfterSnakeEat(float time)
	{
		float rate = 1 / time;
		float i = 0;
		// Set one below the snake's destination, matching the trigger entry that adds one per
		// square entered. oldTarget follows, so the next dice count starts here.
		currentPos = newSnakeTargetPos - 1;
		oldTarget = currentPos;
		lookPos = currentPos + 1;
		isTarget = false;

        // Places the character 12 units above this player's slot on the destination square, turned
        // 180 degrees from the slot's facing.
        thisTransform.position = WayPoints[newSnakeTargetPos].GetChild(0).GetChild(
            GameManager.Instance.turnCounter).position;
        thisTransform.position += thisTransform.up * 12;

        thisTransform.rotation =
                WayPoints[newSnakeTargetPos].GetChild(0).GetChild(
                GameManager.Instance.turnCounter).rotation * Quaternion.Euler(
                    new Vector3(0, 180, 0));

		// Frames the fall. The walk-cycle pivot moves to the destination square's height and aims
		// five units along that square's up axis. The camera sits 10 units beyond the
		// pivot-to-player distance, looking at the player.
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.LadderScene;
		CameraScenematic.instance.walkCycleVector.transform.position=new Vector3(CameraScenematic.instance.walkCycleVector.position.x,WayPoints[newSnakeTargetPos].GetChild(0).position.y,CameraScenematic.instance.walkCycleVector.position.z);
		CameraScenematic.instance.walkCycleVector.LookAt(WayPoints[newSnakeTargetPos].GetChild(0).position+WayPoints[newSnakeTargetPos].GetChild(0).up*5);
		CameraScenematic.instance.camPosVector.localPosition=new Vector3(0,0,Vector3.Distance(CameraScenematic.instance.walkCycleVector.position,thisTransform.position)+10);
		CameraScenematic.instance.thisTransform.position=CameraScenematic.instance.camPosVector.position;
		CameraScenematic.instance.thisTransform.LookAt(thisTransform.position);
		LookTowardsTheTarget ();
		AnimationController.instance.FadeOut (1f);
		characterAnimator.SetTrigger ("IsFallDown");
		while (i < 1) {
			i += Time.deltaTime * rate;
			if (i > 0.4f && i < 0.41f) {
				yield return 0;
			}
		}
		 // Keeps easing the facing toward the next square each frame until the climb controller
		 // reports the fall finished.
		 while (!playerClimbController.IsFallen) {
		 LookTowardsTheTarget ();
			yield return 0;
		}
		AnimationController.instance.boyFallParticles.SetActive (false);
		AfterSnakeOrLadder ();
	}

	#region PlayerDown
	/// <summary>
	/// Uses a gravity of 4 during the dismount and waits for the climb and for
	/// LadderParticleControl to close, then restores 10. After 1.5 and then 3 more seconds it hides
	/// the ladder and its particles before ending through AfterSnakeOrLadder.
	/// </summary>
	IEnumerator PlayerDown ()
	{
		GetComponent<CharacterMotor> ().enabled = true;
		GetComponent<CharacterMotor> ().movement.gravity = 4;
		characterAnimator.SetTrigger ("DisMount");

		while (playerClimbController.IsClimbing) {
			yield return 0;
		}
		AnimationController.instance.LadderUp ();
		while (LadderParticleControl.Instance.isOpen) {
			yield return 0;
		}

		characterAnimator.SetTrigger ("Idle");
		GetComponent<CharacterMotor> ().movement.gravity = 10;
		yield return new WaitForSeconds (1.5f);
		GameManager.Instance.isWalking = false;
		AnimationController.instance.ladder.SetActive (false);
		yield return new WaitForSeconds (3);
		AnimationController.instance.ladderParticles.SetActive (false);
		AfterSnakeOrLadder ();
	}

	#endregion
	public void StartMoving ()
	{
		StartCoroutine (MoveTowards ());	
	}

	public void AfterTargetCameraMovment ()
	{
		if (!GameManager.Instance.isFinished) {			
			int k = GameManager.Instance.turnCounter + 1;
			if (k > GameManager.Instance.Players.Count - 1) {
				k = 0;
			}
		}
	}
	public void AfterSnakeEat ()
	{
		StartCoroutine(FallDownAfterSnakeEat(3));
	}
	/// <summary>
	/// Moves the character and ladder by parenting both to this player's slot on the current
	/// square, copying the destination slot's pose onto it and unparenting, so each keeps its
	/// offset. tempParent holds the slot's original pose so it can be restored.
	/// </summary>
	public void ChangePositionAffterLadder ()
	{
		int temp = currentPos;
		tempParent.position = WayPoints [temp].GetChild (0).GetChild (GameManager.Instance.turnCounter).position;
		tempParent.rotation = WayPoints [temp].GetChild (0).GetChild (GameManager.Instance.turnCounter).rotation;


		AnimationController.instance.ladder.transform.parent = WayPoints [currentPos].GetChild (0).GetChild (GameManager.Instance.turnCounter);
		thisTransform.parent = WayPoints [currentPos].GetChild (0).GetChild (GameManager.Instance.turnCounter);

		WayPoints [currentPos].GetChild (0).GetChild (GameManager.Instance.turnCounter).position = WayPoints [newLadderTargetPos].GetChild (0).GetChild (GameManager.Instance.turnCounter).position;
		WayPoints [currentPos].GetChild (0).GetChild (GameManager.Instance.turnCounter).rotation = WayPoints [newLadderTargetPos].GetChild (0).GetChild (GameManager.Instance.turnCounter).rotation;


		AnimationController.instance.ladder.transform.parent = null;
		thisTransform.parent = null;
		// Lifts the character two units above its new spot.
		thisTransform.position = thisTransform.position + Vector3.up * 2;

		WayPoints [temp].GetChild (0).GetChild (GameManager.Instance.turnCounter).position = tempParent.position;
		WayPoints [temp].GetChild (0).GetChild (GameManager.Instance.turnCounter).rotation = tempParent.rotation;


		// As in the snake case, one below the destination square.
		currentPos = newLadderTargetPos - 1;
		oldTarget = currentPos;

	}
	public void AfterLadderScenamatics() {		
		StartCoroutine (PlayerDown ());	
	}
	public Transform GetWayPointAt ()
	{
		return WayPoints [targetPos];
	}

	public int GetCurrentStairPosition ()
	{
		return currentPos;
	}
	public Animator GetTargetDoorAnimator() {
		return WayPoints [targetPos].GetChild (1).GetChild (0).GetComponent<Animator> ();
	}
	bool isThereSnakeOrLadder;

    /// <summary>
    /// Eases the facing toward this player's slot on the next square at five times the frame time,
    /// keeping only the yaw.
    /// </summary>
    public void LookTowardsTheTarget() {

		int currPosClamped = currentPos+1;

        Vector3 targetPosition=WayPoints[currPosClamped].transform.GetChild(0).GetChild(GameManager.Instance.turnCounter).position;
        Vector3 lookDirection = targetPosition - thisTransform.position;
        Quaternion rotation = Quaternion.LookRotation(lookDirection);
        thisTransform.rotation = Quaternion.Slerp(
            this.transform.rotation, rotation, Time.deltaTime * 5f);
        thisTransform.eulerAngles = new Vector3(0, thisTransform.eulerAngles.y, 0);
    }

	/// <summary>
	/// Snaps to the same point that LookTowardsTheTarget eases toward, and does nothing once the
	/// game is finished.
	/// </summary>
	public void ImmediateLookAt() {
        if (!GameManager.Instance.isFinished) {
            int currPosClamped = currentPos+1;

            Vector3 targetPosition = WayPoints[currPosClamped].transform.GetChild(0).GetChild(
                GameManager.Instance.turnCounter).position;
            Vector3 lookDirection = targetPosition - thisTransform.position;
            Quaternion rotation = Quaternion.LookRotation(lookDirection);
            thisTransform.rotation = rotation;
            thisTransform.eulerAngles = new Vector3(0, thisTransform.eulerAngles.y, 0);
        }
	}

	/// <summary>
	/// Snaps the facing toward the given point, keeping only the yaw, and does nothing once the
	/// game is finished.
	/// </summary>
	public void ImmediateLookAt (Vector3 newPos){
        if (!GameManager.Instance.isFinished) {
            int currPosClamped = currentPos + 1;
            Vector3 lookDirection = newPos - thisTransform.position;
            Quaternion rotation = Quaternion.LookRotation(lookDirection);
            thisTransform.rotation = rotation;
            thisTransform.eulerAngles = new Vector3(0, thisTransform.eulerAngles.y, 0);
        }
	}

	public void OnWinningPos() {
		GameManager.Instance.isFinished = true;
	}
	public void StartGameRequest() {
	}
}
