/*
 * Flies the current player from its stair to its ladder target along scripted waypoints.
 * ClimbLadder builds one position per stair, disables the character controller and starts
 * AnimationStarter. That coroutine runs the climb, then ends the turn and removes the setup
 * object. During the climb, the player takes off with cloud effects, flies forward while steering
 * toward each waypoint in turn, and glides onto the last one. CurvedTimeAnimator runs alongside it
 * and fills the shared distance and displacementRate fields from LadderController's curves.
 * InitializeLadder must run first, because it creates the setup object and the helper transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkeletonKingLadder : BaseLadder, ILadder {

	public AnimationCurve rateCurve;

	bool isStart = false;
	int currentWaypoint;
	Transform ladderAnimationHelper;

	/// <summary>
	/// Per-frame progress step used by ClimbHelperAnimator; CurvedTimeAnimator keeps it between
	/// 0.02 and 1.
	/// </summary>
	float displacementRate;

	/// <summary>
	/// initDistance and maxDistance are measured from the helper to the first waypoint and to a
	/// point 8 units above it; distance holds the latest ladderDistanceCurve value.
	/// </summary>
	float initDistance, maxDistance, distance;

	#region PROPS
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
	GameObject slimGirlCloudsParticles, blastOffParticles, cloudPuffParticles;
	#endregion

	#region REFERENCES
	GameObject cloudReference;
	#endregion

	/// <summary>
	/// The three effect prefabs are loaded once here and instantiated fresh on every climb.
	/// </summary>
	public override void Awake () {
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";
		base.Awake ();
		//Understand and store references for particle effects for climbing the ladder.
		slimGirlCloudsParticles = Resources.Load("LaddersSetup/AllCharacters/SlimGirl/Slim-Girl-Cloud-1") as GameObject;
		blastOffParticles = Resources.Load ("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;
		cloudPuffParticles = Resources.Load ("LaddersSetup/AllCharacters/SlimGirl/Slim-Girl-Puff-Particles") as GameObject;
	}


	/// <summary>
	/// Spawns the setup prefab at the world origin and makes the empty helper transform. The prop
	/// argument is not read.
	/// </summary>
	public void InitializeLadder(object prop = null){
		setupObject = Instantiate (setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		ladderAnimationHelper = new GameObject ("SlimGirlLadderHelper").transform;
	}


	private float eachStepAnimationTime = 0.2f;


	public void ClimbLadder(){
		InitializeLadderFixtures();
	}

	public void Destroy(){
		Destroy (ladderAnimationHelper.gameObject);
		Destroy (setupObject);
	}

	void InitializeLadderFixtures(){
		CreateMovementPath1 ();
	}

	/// <summary>
	/// Turns the character part of the way toward wayPoints[point], with the index clamped to
	/// 1..100. A higher speed or a longer frame closes more of the gap on each call.
	/// </summary>
	void SetSmoothLook(int point, Transform character, float speed){
		point = Mathf.Clamp (point, 1, 100);
		var rotateToPosition = wayPoints [point];
		var direction = rotateToPosition - character.position;
		var rotation = Quaternion.LookRotation (direction);
		character.rotation = Quaternion.Slerp (character.rotation, rotation, Time.deltaTime * speed);
	}

	List<Vector3> wayPoints = new List<Vector3>();

	/// <summary>
	/// Adds positions for stairs current through target, both inclusive. The end points use the
	/// turnCounter slot, and the target is raised 0.1. Stairs in between use their middle point 3
	/// units up, which lifts the flight path above the board.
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

		// The controller is off so it does not fight the scripted flight; LadderClimbAnimation2
		// turns it back on after landing.
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
		StartCoroutine (AnimationStarter ());
	}

	/// <summary>
	/// Length of the path through the waypoints in order. For example, legs of 3 and 4 units give
	/// 7. A single waypoint gives 0.
	/// </summary>
	float GetTotalDistanceToCover(){
		var totalDistanceCoverage = 0f;
		for (int i = 0; i < wayPoints.Count - 1; i++) {
			totalDistanceCoverage += Vector3.Distance (wayPoints [i], wayPoints [i + 1]);
		}
		return totalDistanceCoverage;
	}

	/// <summary>
	/// The turn is raised only after the climb coroutine has finished and a further half second has
	/// passed.
	/// </summary>
	IEnumerator AnimationStarter(){
		yield return StartCoroutine (LadderClimbAnimation2 ());
		yield return new WaitForSeconds (0.5f);
		PlayerControl.RaiseTurnOver ();
		Destroy (setupObject);
	}


	/// <summary>
	/// The helper is placed on the world's vertical axis at the start height, facing the first
	/// waypoint, to measure initDistance and maxDistance. Clouds are attached under the animator,
	/// rotated from the player's current angles.
	/// </summary>
	IEnumerator LadderClimbAnimation2(){
		//First Step.
		ladderAnimationHelper.position = new Vector3 (0f, wayPoints [0].y, 0f);
		ladderAnimationHelper.rotation = Quaternion.LookRotation ((wayPoints [0] - ladderAnimationHelper.position).normalized);

		initDistance = Vector3.Distance (ladderAnimationHelper.position, wayPoints [0]);
		maxDistance = Vector3.Distance (ladderAnimationHelper.position, wayPoints [0] + Vector3.up * 8f);

		GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyTake);
		//Add the particle effects for the slim girl animations
		var reference = GameManager.Instance.currentPlayer.thisTransform.eulerAngles;
		var finalEular = reference + new Vector3 (90f, -111f, 0f);
		cloudReference = Instantiate (slimGirlCloudsParticles,GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.Euler (finalEular)) as GameObject;
		cloudReference.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
		cloudReference.transform.localPosition = new Vector3 (0f, -0.098f, 0f);

		// After 1.35 s the camera mode changes. CurvedTimeAnimator is started without waiting, so
		// it runs in parallel with the flight below.
		yield return new WaitForSeconds (1.35f);
		PlayerControl.RaiseOnChangeCameraMode (CameraScenematic.CameraMode.FatManLadder);
		StartCoroutine (CurvedTimeAnimator ());


		GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.TakeOff);

		//Add particles when the climbHelper starts the motion.
		var animationGameObject = Instantiate (blastOffParticles, wayPoints[0] + Vector3.up * 1f, Quaternion.Euler (270f, 0f, 0f)) as GameObject;

		// The speed lets the flight cover the path in 0.2 s per waypoint. For example, 4 waypoints
		// over 40 units give 0.8 s and 50 units per second. The real duration varies, because the
		// character steers and does not fly straight.
		var totalDist = GetTotalDistanceToCover ();
		var totalTime = wayPoints.Count * eachStepAnimationTime;
		var speed = totalDist / totalTime;

		yield return StartCoroutine (SlimGirlLadderAnimation (wayPoints, speed));

		//Last Step.
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;

		var cloudClouds = Instantiate (cloudPuffParticles, GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.identity) as GameObject;
		cloudClouds.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
		cloudClouds.transform.localPosition = new Vector3 (0f, 0f, 0f);
		cloudClouds.transform.localEulerAngles = new Vector3 (-90f, 3.5f, 0f);

		Destroy (cloudReference);

		yield return new WaitForSeconds (1f);
		Destroy (cloudClouds);

	}


	/// <summary>
	/// Needs at least two waypoints, because wayPoints[1] is read first. The character moves along
	/// its own forward axis while SetSmoothLook steers it toward the current waypoint. Within 5
	/// units of that waypoint, the next one becomes the aim. With two waypoints the loop is
	/// skipped. The flight phase ends once the second-to-last waypoint has been passed.
	/// </summary>
	IEnumerator SlimGirlLadderAnimation(List<Vector3> wayPoints, float speed){//speed is the speed at which character moves by internal forward direction.
		int currentIteration = 1;
		Transform character = GameManager.Instance.currentPlayer.thisTransform;
		Vector3 fromPosition = character.position;
		Vector3 toPosition = wayPoints [currentIteration];
		while (currentIteration < wayPoints.Count-1) {
			character.position += character.forward * speed * Time.deltaTime;

			SetSmoothLook (currentIteration, character, 6f);

			if(Vector3.Distance(character.position, wayPoints[currentIteration]) < 5f){
				currentIteration++;
				toPosition = wayPoints [currentIteration];
			}
			yield return 0;
		}
		// The landing phase takes 1 s: the character lerps to the final waypoint and levels out to
		// its current yaw.
		GameManager.Instance.currentPlayer.ChangeAnimatorState (PlayerAnimator.AnimatorState.FlyLand);
		fromPosition = character.position;
		toPosition = wayPoints [wayPoints.Count - 1];
		var fromAngle = character.rotation;
		var toAngle = Quaternion.Euler(0f, character.eulerAngles.y, 0f);
		var time = 1f;
		var i = 0.0f;
		var rate = 1.0f/time;
		while (i < 1.0f){
			character.position = Vector3.Lerp(fromPosition, toPosition, i);
			character.rotation = Quaternion.Slerp(fromAngle, toAngle, i);
			i += rate * Time.deltaTime;
			yield return 0;
		}
	}

	/// <summary>
	/// Lerps the helper toward the waypoint height plus distance times 8 while rotating it. The
	/// player eases toward a point in front of the helper and faces its own horizontal movement.
	/// The progress grows by at least 0.02 per frame, so the loop ends within 50 frames.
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

			var toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x, GameManager.Instance.currentPlayer.thisTransform.position.y, prevPos.z);
			GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp (GameManager.Instance.currentPlayer.thisTransform.rotation, Quaternion.LookRotation(toRot), Time.deltaTime * 15f);
			prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
			yield return 0;
		}
	}

	/// <summary>
	/// Runs for 0.2 s per waypoint, advancing a normalised time. At each step it stores the
	/// distance curve value and the frame-to-frame change of the climb curve times the waypoint
	/// count.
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
			// With toAngles at zero, this keeps the climb controller's local rotation at zero.
			GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp (Vector3.zero, toAngles, distance * 3f);
			// For example, climb values of 2.0 and then 2.5 give a step of 0.5; a frame with no
			// change still gives 0.02.
			displacementRate = Mathf.Clamp (Mathf.Abs (currDisplace - prevDisplace), 0.02f, 1f);
			prevDisplace = currDisplace;
			yield return 0;
		}
		GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
	}

}
