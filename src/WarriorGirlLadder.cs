/*
 * Runs the WarriorGirl ladder as a timed sequence. ClimbLadder builds one waypoint per stair,
 * disables the player's character controller and starts AnimationStarter. LadderClimbAnimation2
 * plays take-off and attaches smoke particles to the animator after 2.8 s. After another 0.5 s it
 * switches the camera to the tower cinematic, plays landing and places the player at the target.
 * With the closing 2 s and 0.5 s waits, turn over is raised roughly 5.8 s after the climb starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WarriorGirlLadder : BaseLadder, ILadder {

	/// <summary>
	/// Middle points of the current and target stairs, looked up on every access.
	/// </summary>
	public Transform CurrentStairsPosition => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint.transform;
	public Transform TargetStairsIndex => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.transform;

	public AnimationCurve rateCurve;

	bool isStart;
	int currentWaypoint;
	Transform ladderAnimationHelper;
	float displacementRate;

	float initDistance;
	float maxDistance;

	List<Vector3> wayPoints = new List<Vector3>();
	/// <summary>
	/// 0.2 s per waypoint for CurvedTimeAnimator, compared with 0.5 s in BoyLadder.
	/// </summary>
	float eachStepAnimationTime = .2f;

    GameObject blastOffParticles;
    GameObject smokeParticles;
    GameObject cloudReference;
    float distance = 0;

    public override void Awake() {
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";
		base.Awake();
        // Resources.Load with an as-cast yields null when the path holds no GameObject.
        blastOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;
        smokeParticles = Resources.Load("LaddersSetup/AllCharacters/WarriorGirl/Warrior_Girl_Particles") as GameObject;
    }

	public void InitializeLadder(object prop = null) {
		setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
		ladderAnimationHelper = new GameObject("WarriorGirlLadderHelper").transform;
	}

	public void ClimbLadder() {
		InitializeLadderFixtures();
	}

	public void Destroy() {
		Destroy(ladderAnimationHelper.gameObject);
		Destroy(setupObject);
	}

	/// <summary>
	/// Gives the camera a tower cinematic running from the current stair to the ladder target.
	/// </summary>
	private void SetLadderCamState() {
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.TowerScenematics;
		CameraScenematic.instance.targetWayPointCam = GameManager.Instance.currentPlayer.snlTargetPosition;
		CameraScenematic.instance.wayPointCam = GameManager.Instance.currentPlayer.currentStairPosition;
	}

    void InitializeLadderFixtures() {
        CreateMovementPath1();
    }

    /// <summary>
    /// Same stair walk as BoyLadder, except that intermediate stairs are raised 3 instead of 2;
    /// stairs 10 to 14 yield 5 waypoints.
    /// </summary>
    void CreateMovementPath1() {
		currentWaypoint = 1;
		int indx = GameManager.Instance.turnCounter;
        for (int i = GameManager.Instance.currentPlayer.currentStairPosition; i <= GameManager.Instance.currentPlayer.snlTargetPosition; i++) {
            if (i == GameManager.Instance.currentPlayer.currentStairPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[indx].position);
            } else if (i == GameManager.Instance.currentPlayer.snlTargetPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[indx].position + Vector3.up * .1f);
            } else {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint.position + Vector3.up * 3f);
            }
        }
        // Disabled before the sequence moves the player, and re-enabled in LadderClimbAnimation2
        // right after the target placement.
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
        StartCoroutine(AnimationStarter());
    }

    void ClimbLadderToTarget() {
        GameManager.Instance.currentPlayer.SetPositionAtTarget(1f);
    }

    /// <summary>
    /// Waits for the whole sequence and then 0.5 s more before raising turn over and destroying the
    /// setup; the helper object remains until Destroy.
    /// </summary>
    IEnumerator AnimationStarter() {
        yield return StartCoroutine(LadderClimbAnimation2());
		yield return new WaitForSeconds(.5f);
        PlayerControl.RaiseTurnOver();
        Destroy(setupObject);
    }


    IEnumerator LadderClimbAnimation2() {
		// Pivot on the vertical axis at the start height. initDistance is the horizontal radius to
		// the first waypoint, and maxDistance is the distance to a point 8 units above it.
		ladderAnimationHelper.position = new Vector3(0, wayPoints[0].y, 0);
		ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
		initDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0]);
		maxDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0] + Vector3.up * 8f);
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyTake);
		
		Vector3 eularAngles = GameManager.Instance.currentPlayer.thisTransform.eulerAngles + new Vector3(90, -111, 0);

		yield return new WaitForSeconds(2.8f);
        // The smoke is spawned at the player, parented to the animator transform and set 0.5 up
        // with a 3.5 degree yaw, so it follows the animated body. It is destroyed 0.5 s after
        // spawning, in the same frame as the target placement.
        GameObject ob = (Instantiate(smokeParticles, GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.identity) as GameObject);
        ob.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
        ob.transform.localPosition = new Vector3(0, 0.5f, 0);
        ob.transform.localEulerAngles = new Vector3(0, 3.5f, 0);
        yield return new WaitForSeconds(0.5f);
        SetLadderCamState();
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyLand);
        ClimbLadderToTarget();
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;
        Destroy(ob);
        yield return new WaitForSeconds(2f);
	}

	/// <summary>
	/// Raises and turns the pivot toward waypoint iter as i grows by displacementRate per frame,
	/// and eases the player after it at 10×deltaTime, facing its horizontal movement.
	/// </summary>
	IEnumerator ClimbHelperAnimator(int iter) {
		float i = 0;

		Vector3 initPos = ladderAnimationHelper.position;
		Vector3 targetPoint = wayPoints[iter];
		Vector3 targetPosition = ladderAnimationHelper.position; targetPosition.y = targetPoint.y;
		Quaternion initRot = ladderAnimationHelper.rotation;
		Quaternion targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0, wayPoints[iter].y + (distance * 8f), 0)).normalized);

		float initZDepth = Vector3.Distance(ladderAnimationHelper.position, GameManager.Instance.currentPlayer.thisTransform.position);
		float zDepth = Vector3.Distance(new Vector3(0, wayPoints[iter].y, 0), wayPoints[iter]);

		Transform cameraTrans = CameraScenematic.instance.thisTransform;
		Vector3 prevPos = GameManager.Instance.currentPlayer.thisTransform.position;

		while (i < 1) {
			i += displacementRate;

			targetPosition.y = targetPoint.y + (distance * 8f);
			ladderAnimationHelper.position = Vector3.Lerp(initPos, targetPosition, i);
			targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0, wayPoints[iter].y + (distance * 8f), 0)).normalized);
			ladderAnimationHelper.rotation = Quaternion.Lerp(initRot, targetRot, i);

			GameManager.Instance.currentPlayer.thisTransform.position = Vector3.Lerp(
				GameManager.Instance.currentPlayer.thisTransform.position,
				ladderAnimationHelper.position + ladderAnimationHelper.forward * Mathf.Lerp(initDistance, maxDistance, distance),
				Time.deltaTime * 10f);

			Vector3 toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x, GameManager.Instance.currentPlayer.thisTransform.position.y, prevPos.z);
			GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp(GameManager.Instance.currentPlayer.thisTransform.rotation, Quaternion.LookRotation(toRot), Time.deltaTime * 15f);
			prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
			yield return 0;
		}
    }

    IEnumerator CurvedTimeAnimator() {
        float i = 0;
        float totalStairsToClimb = wayPoints.Count;
        // For 5 waypoints, 5 × 0.2 s = 1 s in total, a rate of 1 per second.
        float totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
        float rate = 1.0f / totalAnimationTime;

        float prevDisplace = 0;
        float currDisplace = 0;

		Vector3 toAngles = new Vector3(0f, 0, 0);
		while (i < 1) {
			i += rate * Time.deltaTime;
			distance = LadderController.instance.ladderDistanceCurve.Evaluate(i);
			currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;

			GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, toAngles, distance * 3f);			
			// The clamp keeps each frame's step between 0.02 and 1, so a ClimbHelperAnimator
			// segment finishes within 50 frames even where the curve is flat. With toAngles at
			// zero, the climb controller stays untilted.
			displacementRate = Mathf.Clamp(Mathf.Abs(currDisplace - prevDisplace), .02f, 1f);
			prevDisplace = currDisplace;
			yield return 0;
		} 
		GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
    }
}
