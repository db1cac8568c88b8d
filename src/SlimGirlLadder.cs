/*
 * Plays the slim girl character's ladder move as a flight along the stair waypoints. ClimbLadder
 * builds the waypoint list and starts AnimationStarter. Its LadderClimbAnimation2 attaches a cloud
 * effect and launches CurvedTimeAnimator alongside. It then flies the character through the points
 * with SlimGirlLadderAnimation, ending with a one-second blend onto the last point. The flight
 * speed is set so the path takes wayPoints.Count times eachStepAnimationTime seconds, the same
 * span CurvedTimeAnimator runs for. CurvedTimeAnimator writes the distance and displacementRate
 * fields that ClimbHelperAnimator reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlimGirlLadder : BaseLadder, ILadder {
    public AnimationCurve rateCurve;

    bool isStart;
    int currentWaypoint;

    Transform ladderAnimationHelper;

    /// <summary>
    /// Per-frame progress step for ClimbHelperAnimator, kept by CurvedTimeAnimator between 0.02 and
    /// 1.
    /// </summary>
    float displacementRate;
    float initDistance;
    float maxDistance;
    /// <summary>
    /// Latest ladderDistanceCurve sample, rewritten each frame by CurvedTimeAnimator.
    /// </summary>
    float distance;

    GameObject slimGirlCloudsParticles;
    GameObject blastOffParticles;
    GameObject cloudPuffParticles;
    GameObject cloudReference;
    List<Vector3> wayPoints = new List<Vector3>();

    /// <summary>
    /// Seconds allotted per waypoint; six waypoints give a 1.2-second flight and curve run.
    /// </summary>
    float eachStepAnimationTime = 0.2f;

    public Transform CurrentStairsPosition => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint;
    public Transform TargetStairsIndex => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint;

    public override void Awake () {
        setupPrefabName = "LaddersSetup/DefaultLadderSetup";
        base.Awake();

        slimGirlCloudsParticles = Resources.Load("LaddersSetup/AllCharacters/SlimGirl/Slim-Girl-Cloud-1") as GameObject;
        blastOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;
        cloudPuffParticles = Resources.Load("LaddersSetup/AllCharacters/SlimGirl/Slim-Girl-Puff-Particles") as GameObject;
    }

    public void InitializeLadder(object prop = null) {
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        ladderAnimationHelper = new GameObject("SlimGirlLadderHelper").transform;
    }

    public void ClimbLadder() {
        InitializeLadderFixtures();
    }

    /// <summary>
    /// The one-argument calls go to UnityEngine.Object.Destroy, not to this method.
    /// </summary>
    public void Destroy () {
        Destroy(ladderAnimationHelper.gameObject);
        Destroy(setupObject);
    }

    void InitializeLadderFixtures() {
        CreateMovementPath1();
    }

    /// <summary>
    /// Turns the character part of the way toward wayPoints[point] each frame, with Time.deltaTime
    /// times speed as the Slerp factor. With speed 6 at 60 frames per second that is about a tenth
    /// of the remaining angle per frame. The lower clamp of 1 keeps the start point from being
    /// targeted.
    /// </summary>
    void SetSmoothLook (int point, Transform character, float speed) {
        point = Mathf.Clamp(point, 1, 100);
        Vector3 targetPos = wayPoints[point];
        Vector3 targetDir = targetPos - character.position;
        Quaternion rotation = Quaternion.LookRotation(targetDir);
        character.rotation = Quaternion.Slerp(character.rotation, rotation, Time.deltaTime * speed);
    }

    void CreateMovementPath1 () {
        currentWaypoint = 1;
        int currentTurn = GameManager.Instance.turnCounter;

        // One point per stair from current to target inclusive: this turn's slot on the first and
        // last stair, the last raised 0.1, and middle points raised 3 units in between.
        for (int i = GameManager.Instance.currentPlayer.currentStairPosition; i <= GameManager.Instance.currentPlayer.snlTargetPosition; i++) {
            if (i == GameManager.Instance.currentPlayer.currentStairPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[currentTurn].position);
            } else if (i == GameManager.Instance.currentPlayer.snlTargetPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[currentTurn].position + Vector3.up * 0.1f);
            } else {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint.position + Vector3.up * 3f);
            }
        }

        GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;

        StartCoroutine(AnimationStarter());
    }

    /// <summary>
    /// Sums the straight segments between consecutive points: (0,0,0), (0,3,4), (0,3,10) give 5 + 6
    /// = 11, and fewer than two points give 0.
    /// </summary>
    float GetTotalDistanceToCover () {
        float totalDistance = 0;

        for (int i = 0; i < wayPoints.Count - 1; i++) {
            totalDistance += Vector3.Distance(wayPoints[i], wayPoints[i + 1]);
        }

        return totalDistance;
    }

    IEnumerator AnimationStarter () {
        yield return StartCoroutine(LadderClimbAnimation2());
        yield return new WaitForSeconds(0.5f);

        PlayerControl.RaiseTurnOver();
        Destroy(setupObject);
    }

    IEnumerator LadderClimbAnimation2 () {
        ladderAnimationHelper.position = new Vector3(0, wayPoints[0].y, 0);
        ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
        initDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0]);
        maxDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0] + Vector3.up * 8);

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyTake);
        Vector3 eularAngles = GameManager.Instance.currentPlayer.thisTransform.eulerAngles + new Vector3(90, -111, 0);

        cloudReference = Instantiate(slimGirlCloudsParticles, GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.Euler(eularAngles)) as GameObject;
        // Parented to the animator, the cloud follows the character until it is destroyed after
        // landing.
        cloudReference.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
        cloudReference.transform.localPosition = new Vector3(0, -0.098f, 0);

        yield return new WaitForSeconds(1.35f);
        PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.FatManLadder);
        // Started without waiting, so the curve sampling runs during the flight below.
        StartCoroutine(CurvedTimeAnimator());
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.TakeOff);

        GameObject ob22 = Instantiate(blastOffParticles, wayPoints[0] + Vector3.up * 1, Quaternion.Euler(270, 0, 0)) as GameObject;

        // Example: 5 points spanning 30 units give totalTime 1 second and a speed of 30 units per
        // second.
        float totalDistanceToCover = GetTotalDistanceToCover();
        float totalTime = wayPoints.Count * eachStepAnimationTime;
        float speed = totalDistanceToCover / totalTime;

        yield return StartCoroutine(SlimGirlLadderAnimation(wayPoints, speed));

        // Re-enabled only once the landing blend has put the character on the last point.
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;

        GameObject ob = Instantiate(cloudPuffParticles, GameManager.Instance.currentPlayer.thisTransform.position, Quaternion.identity) as GameObject;
        ob.transform.parent = GameManager.Instance.currentPlayer.thisAnimator.transform;
        ob.transform.localPosition = new Vector3(0, 0, 0);
        ob.transform.localEulerAngles = new Vector3(-90, 3.5f, 0);

        Destroy(cloudReference);
        yield return new WaitForSeconds(1);
        Destroy(ob);
    }

    /// <summary>
    /// Pushes the character along its own forward at speed while steering toward
    /// wayPoints[currentIteration]. A point counts as reached within 5 units, and then the next one
    /// becomes the target. The loop stops once the last point is the target, so that point is
    /// reached by the one-second blend below. At least two points are needed, since index 1 is read
    /// up front; with exactly two, the loop is skipped.
    /// </summary>
    IEnumerator SlimGirlLadderAnimation (List<Vector3> wayPoints, float speed) {
        int currentIteration = 1;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = character.position;
        Vector3 toPosition = wayPoints[currentIteration];

        while (currentIteration < wayPoints.Count - 1) {
            character.position += character.forward * speed * Time.deltaTime;
            SetSmoothLook(currentIteration, character, 6);

            if (Vector3.Distance(character.position, wayPoints[currentIteration]) < 5.0f) {
                currentIteration += 1;
                toPosition = wayPoints[currentIteration];
            }

            yield return 0;
        }

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyLand);

        fromPosition = character.position;
        toPosition = wayPoints[wayPoints.Count - 1];
        Quaternion fromAngle = character.rotation;
        // Keeps only the yaw, so the character ends level on the last point.
        Quaternion toAngle = Quaternion.Euler(0, character.eulerAngles.y, 0);

        float time = 1;
        float i = 0.0f, rate = 1.0f / time;
        while (i < 1.0f) {    // Start this transition.
            character.position = Vector3.Lerp(fromPosition, toPosition, i);
            character.rotation = Quaternion.Slerp(fromAngle, toAngle, i);
            i += rate * Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// Moves the helper vertically toward wayPoints[iter]'s height plus distance times 8, turning
    /// it to face that point from the world Y axis. It pulls the character toward a spot ahead of
    /// the helper, whose reach blends from initDistance to maxDistance by distance. i advances by
    /// displacementRate per frame, not by time, so at the 0.02 floor it ends after 50 frames.
    /// </summary>
    IEnumerator ClimbHelperAnimator (int iter) {
        float i = 0f;
        Vector3 initPos = ladderAnimationHelper.position;
        Vector3 targetPoint = wayPoints[iter];
        Vector3 targetPosition = ladderAnimationHelper.position;
        targetPosition.y = targetPoint.y;
        Quaternion initRot = ladderAnimationHelper.rotation;
        Quaternion targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0, wayPoints[iter].y + distance * 8, 0)).normalized);

        float initZDepth = Vector3.Distance(ladderAnimationHelper.position, GameManager.Instance.currentPlayer.thisTransform.position);
        float zDepth = Vector3.Distance(new Vector3(0, wayPoints[iter].y, 0), wayPoints[iter]);

        Transform cameraTrans = CameraScenematic.instance.thisTransform;

        Vector3 prevPos = GameManager.Instance.currentPlayer.thisTransform.position;

        while (i < 1f) {    // Start this transition.
            i += displacementRate;
            targetPosition.y = targetPoint.y + distance * 8;
            ladderAnimationHelper.position = Vector3.Lerp(initPos, targetPosition, i);
            targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0, wayPoints[iter].y + distance * 8, 0)).normalized);
            ladderAnimationHelper.rotation = Quaternion.Lerp(initRot, targetRot, i);

            // The factor Time.deltaTime * 10 eases the character toward the spot instead of
            // snapping; the next lines face it along its horizontal movement since the last frame.
            GameManager.Instance.currentPlayer.thisTransform.position = Vector3.Lerp(GameManager.Instance.currentPlayer.thisTransform.position, ladderAnimationHelper.position + ladderAnimationHelper.forward * Mathf.Lerp(initDistance, maxDistance, distance), Time.deltaTime * 10);
            Vector3 toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x, GameManager.Instance.currentPlayer.thisTransform.position.y, prevPos.z);
            GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp(GameManager.Instance.currentPlayer.thisTransform.rotation, Quaternion.LookRotation(toRot), Time.deltaTime * 15);

            prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
            yield return 0;
        }
    }

    /// <summary>
    /// Runs for wayPoints.Count times eachStepAnimationTime seconds, sampling LadderController's
    /// two curves at normalized time i. displacementRate is the frame-to-frame change in the climb
    /// curve scaled by the point count, clamped to 0.02 through 1. For example, a climb curve
    /// moving from 0.30 to 0.32 with 10 points gives 0.2.
    /// </summary>
    IEnumerator CurvedTimeAnimator() {
        float i = 0;
        float totalStairsToClimb = wayPoints.Count;
        float totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
        float rate = 1 / totalAnimationTime;
        float prevDisplace = 0;
        float currDisplace = 0;
        Vector3 toAngles = new Vector3(0, 0, 0);

        while (i < 1f) {    // Start this transition.
            i += rate * Time.deltaTime;
            distance = LadderController.instance.ladderDistanceCurve.Evaluate(i);

            currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;
            GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, toAngles, distance * 3);
            displacementRate = Mathf.Clamp(Mathf.Abs(currDisplace - prevDisplace), 0.02f, 1);
            prevDisplace = currDisplace;
            yield return 0;
        }

        // Leaves the climbController's local rotation at zero once the run ends.
        GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
    }
}
