/*
 * Plays the ninja's ladder move as a timed take-off and landing rather than a flight along a path.
 * ClimbLadder builds a list of positions from the player's current stair to its ladder target,
 * disables the character controller and starts AnimationStarter. That coroutine runs the
 * animation, which shows smoke, switches the camera and places the player at the target, then
 * raises the turn-over event and destroys the setup object. InitializeLadder must run before
 * ClimbLadder or Destroy, because it creates the setup object and the helper transform they use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NinjaLadder : BaseLadder, ILadder {

	public AnimationCurve rateCurve;

	bool isStart = false;
	int currentWaypoint;
	Transform ladderAnimationHelper;

	/// <summary>
	/// Per-frame progress step read by ClimbHelperAnimator; CurvedTimeAnimator writes it and clamps
	/// it to the range 0.02 to 1.
	/// </summary>
	float displacementRate;

	/// <summary>
	/// initDistance and maxDistance are the helper's distances to the first waypoint and to a point
	/// 8 units above it; distance is the current ladderDistanceCurve value that blends between
	/// them.
	/// </summary>
	float initDistance, maxDistance, distance;

	#region PROPS
	/// <summary>
	/// Middle-point transform of the stair the player stands on; TargetStairsIndex reads the target
	/// stair the same way through snlTargetPosition.
	/// </summary>
	public Transform CurrentStairsPosition{
		get{
			return GameManager.Instance.currentPlayer.wayPoints [ GameManager.Instance.currentPlayer.currentStairPosition ].middlePoint.transform;
		}
	}
	public Transform TargetStairsIndex{
		get{
			return GameManager.Instance.currentPlayer.wayPoints [ GameManager.Instance.currentPlayer.snlTargetPosition ].middlePoint.transform;
		}
	}
	#endregion

	#region PARTICLES
	GameObject blastOffParticles, smokeParticles;
	#endregion

	#region REFERENCES
	GameObject cloudReference;
	#endregion

	/// <summary>
	/// The second assignment overwrites the first, so the default setup name is the one set when
	/// base.Awake runs. The smoke prefab is loaded once here and reused on each climb.
	/// </summary>
	public override void Awake () {
		setupPrefabName = "LaddersSetup/HelicopterLadderSetup";
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";
		base.Awake ();
		//Understand and store references for particle effects for climbing the ladder.
		smokeParticles = Resources.Load("LaddersSetup/AllCharacters/Ninja/Particles/Ninja-Particles") as GameObject;
	}


	/// <summary>
	/// Spawns the setup prefab at the world origin and creates the empty helper transform. The prop
	/// argument is not read.
	/// </summary>
	public void InitializeLadder(object prop = null){
		setupObject = Instantiate (setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		ladderAnimationHelper = new GameObject ("NinjaLadderHelper").transform;
	}

	private float eachStepAnimationTime = 0.2f;


	public void ClimbLadder(){
		InitializeLadderFixtures();
	}

	public void Destroy(){
		Destroy (ladderAnimationHelper.gameObject);
		Destroy (setupObject);
	}

	/// <summary>
	/// Puts the camera in tower mode and gives it the start and target stair indices so it can
	/// frame the jump between them.
	/// </summary>
	public void SetLadderCamState(){
		CameraScenematic.instance.cameraMode = global::CameraScenematic.CameraMode.TowerScenematics;
		CameraScenematic.instance.targetWayPointCam = GameManager.Instance.currentPlayer.snlTargetPosition;
		CameraScenematic.instance.wayPointCam = GameManager.Instance.currentPlayer.currentStairPosition;
	}

	void InitializeLadderFixtures(){
		CreateMovementPath1 ();
	}

	/// <summary>
	/// Places the cinematic rig at the signage board of the current stair, with the index clamped
	/// to 1..99. It turns the rig to face the walk-cycle point on the horizontal plane, then moves
	/// it 2 units back and a third of a unit up.
	/// </summary>
	void SetCinematicVectorPosition(){
		CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints [Mathf.Clamp (GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].signageBoard.position;
		CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation ((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform.parent.position).normalized);
		CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3 (0f, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0f);
		CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position + CinematicAnimator.Instance.transform.parent.forward * -2f + CinematicAnimator.Instance.transform.up/3f;
	}

	List<Vector3> wayPoints = new List<Vector3>();

	/// <summary>
	/// Adds one position for each stair from current to target, both inclusive; for example,
	/// current 4 and target 7 give four points. The end points use the stair slot chosen by
	/// turnCounter, and the target is lifted 0.1 so the player lands just above it. Stairs in
	/// between use the middle point raised 3 units.
	/// </summary>
	void CreateMovementPath1(){
		currentWaypoint = 1;
		var iter = GameManager.Instance.turnCounter;
		for (int i = GameManager.Instance.currentPlayer.currentStairPosition; i <= GameManager.Instance.currentPlayer.snlTargetPosition; i++) {
			if (i == GameManager.Instance.currentPlayer.currentStairPosition) {
				wayPoints.Add (GameManager.Instance.currentPlayer.wayPoints [i].differentStairPosParent [iter].position);
			} else if (i == GameManager.Instance.currentPlayer.snlTargetPosition) {
				wayPoints.Add (GameManager.Instance.currentPlayer.wayPoints [i].differentStairPosParent [iter].position + Vector3.up * 0.1f);
			} else {
				wayPoints.Add (GameManager.Instance.currentPlayer.wayPoints [i].middlePoint.position + Vector3.up * 3f);
			}
		}

		// The controller stays off while the script moves the player; LadderClimbAnimation2 turns
		// it back on.
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
		StartCoroutine (AnimationStarter ());
	}

	void ClimbLadderToTarget(){
		GameManager.Instance.currentPlayer.SetPositionAtTarget (1f);
	}

	/// <summary>
	/// Waits for the whole climb, then half a second more, so the turn-over event fires only after
	/// the player is standing at the target.
	/// </summary>
	IEnumerator AnimationStarter(){
		yield return StartCoroutine (LadderClimbAnimation2 ());
		yield return new WaitForSeconds (0.5f);
		PlayerControl.RaiseTurnOver ();
		Destroy (setupObject);
	}


	/// <summary>
	/// The helper is placed on the world's vertical axis at the start height and faces the first
	/// waypoint; this sets the two distances. After 2 s of the take-off state, smoke is attached
	/// under the animator. Half a second later the camera switches, the player plays the landing
	/// state and SetPositionAtTarget(1f) moves it to the target. The final 2 s wait holds
	/// AnimationStarter back until the landing has played.
	/// </summary>
	IEnumerator LadderClimbAnimation2(){
		//First Step.
		ladderAnimationHelper.position = new Vector3 (0f, wayPoints [0].y, 0f);
		ladderAnimationHelper.rotation = Quaternion.LookRotation ((wayPoints [0] - ladderAnimationHelper.position).normalized);

		initDistance = Vector3.Distance (ladderAnimationHelper.position, wayPoints [0]);
		maxDistance = Vector3.Distance (ladderAnimationHelper.position, wayPoints [0] + Vector3.up * 8f);

		GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyTake);
		var reference = GameManager.Instance.currentPlayer.thisTransform.eulerAngles;
		var finalEular = reference + new Vector3 (90f, -111f, 0f);

		yield return new WaitForSeconds (2f);

		var ob = Instantiate (smokeParticles, GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.identity) as GameObject;
		ob.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
		ob.transform.localPosition = new Vector3 (0f, -0.1f, 0f);
		ob.transform.localEulerAngles = new Vector3 (-90f, 3.5f, 0f);

		yield return new WaitForSeconds (0.5f);

		SetLadderCamState ();
		GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyLand);

		ClimbLadderToTarget ();

		//Last Step.
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;

		Debug.Log (GameManager.Instance.currentPlayer.currentStairPosition + "   -------------------   " + GameManager.Instance.currentPlayer.snlTargetPosition);

		Destroy (ob);
		yield return new WaitForSeconds (2f);
	}


	/// <summary>
	/// Lerps the helper toward the height of wayPoints[iter] plus distance times 8 while rotating
	/// it. The player eases toward a point ahead of the helper along its forward axis and turns to
	/// face its own horizontal movement. The progress grows by displacementRate each frame, so the
	/// loop lasts at most 50 frames.
	/// </summary>
	IEnumerator ClimbHelperAnimator(int iter){
		float i = 0.0f;

		var initPos = ladderAnimationHelper.position;
		var targetPoint = wayPoints [iter];
		var targetPosition = ladderAnimationHelper.position;
		targetPosition.y = targetPoint.y;

		var initRot = ladderAnimationHelper.rotation;
		var targetRot = Quaternion.LookRotation ((wayPoints [iter] - new Vector3(0f, wayPoints[iter].y + (distance * 8f),0f)).normalized);

		var initZDepth = Vector3.Distance (ladderAnimationHelper.position, GameManager.Instance.currentPlayer.thisTransform.position);
		var zDepth = Vector3.Distance (new Vector3(0f, wayPoints[iter].y, 0f), wayPoints [iter]);
		var cameraTrans = CameraScenematic.instance.thisTransform;

		var prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
		while (i < 1.0f) {
			i += displacementRate;


			targetPosition.y = targetPoint.y + (distance * 8f);
			ladderAnimationHelper.position = Vector3.Lerp (initPos, targetPosition, i);
			targetRot = Quaternion.LookRotation ((wayPoints [iter] - new Vector3(0f, wayPoints[iter].y + (distance * 8f),0f)).normalized);
			ladderAnimationHelper.rotation = Quaternion.Lerp (initRot, targetRot, i);

			GameManager.Instance.currentPlayer.thisTransform.position = Vector3.Lerp (GameManager.Instance.currentPlayer.thisTransform.position, ladderAnimationHelper.position + ladderAnimationHelper.forward * Mathf.Lerp(initDistance, maxDistance, distance), Time.deltaTime * 10f);

			// The previous position is given the current height, so the player turns only by its
			// horizontal movement.
			var toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x, GameManager.Instance.currentPlayer.thisTransform.position.y, prevPos.z);
			GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp (GameManager.Instance.currentPlayer.thisTransform.rotation, Quaternion.LookRotation(toRot), Time.deltaTime * 15f);
			prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
			yield return 0;
		}
	}

	/// <summary>
	/// Spreads the climb over 0.2 s per waypoint; for example, 5 waypoints take 1 s. Each frame it
	/// samples both LadderController curves at the same normalised time.
	/// </summary>
	IEnumerator CurvedTimeAnimator(){
		float i = 0.0f;
		var totalStairsToClimb = wayPoints.Count;
		var totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
		float rate = 1.0f/totalAnimationTime;
		float prevDisplace = 0f;
		float currDisplace = 0f;
		var toAngles = new Vector3 (0f, 0f, 0f);
		while (i < 1.0f) {
			i += rate * Time.deltaTime;
			distance = LadderController.instance.ladderDistanceCurve.Evaluate (i);
			currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;
			// Because toAngles is zero, this keeps the climb controller's local rotation at zero.
			GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp (Vector3.zero, toAngles, distance * 3f);
			// Frame-to-frame change of the climb curve scaled by the stair count. For example,
			// values of 1.00 and then 1.30 give a step of 0.3; a step of 0 is raised to 0.02.
			displacementRate = Mathf.Clamp (Mathf.Abs (currDisplace - prevDisplace), 0.02f, 1f);
			prevDisplace = currDisplace;
			yield return 0;
		}
		GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
	}

}
