/*
 * Flies the character stair by stair from the current stair to the ladder target. ClimbLadder
 * parents the setup prefab to the player's cap, builds one waypoint per stair and starts
 * AnimationStarter. AnimationStarter scales the setup in, runs CurvedTimeAnimator alongside the
 * segment-by-segment flight, scales the setup out and raises turn over. CurvedTimeAnimator acts as
 * the clock: each frame it writes the shared fields distance and displacementRate, which
 * ClimbHelperAnimator reads to lift and advance the player. The player's character controller
 * stays disabled while the transform is written directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BoyLadder : BaseLadder, ILadder {
    /// <summary>
    /// Middle-point transforms of the player's current and target stairs, read from GameManager
    /// again on each access.
    /// </summary>
    public Transform CurrentStairsPosition => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint.transform;
    public Transform TargetStairsIndex => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint.transform;

    public AnimationCurve rateCurve;

    bool isStart;
    int currentWaypoint;
    Transform ladderAnimationHelper;
    /// <summary>
    /// Per-frame progress written by CurvedTimeAnimator. Each ClimbHelperAnimator segment adds it
    /// to its own counter until that counter reaches 1.
    /// </summary>
    float displacementRate;

    float initDistance;
    float maxDistance;

    List<Vector3> wayPoints = new List<Vector3>();
    float eachStepAnimationTime = .5f;

    /// <summary>
    /// Lift factor sampled from ladderDistanceCurve by CurvedTimeAnimator. ClimbHelperAnimator
    /// multiplies it by 8 to raise the pivot and uses it to blend the radius from initDistance to
    /// maxDistance.
    /// </summary>
    float distance = 0;

    public override void Awake() {
        setupPrefabName = "LaddersSetup/HelicopterLadderSetup";
        base.Awake();
    }

    /// <summary>
    /// Called from LadderController right after the component is added. ladderAnimationHelper is an
    /// empty object used as the flight pivot, and Destroy removes it again.
    /// </summary>
    public void InitializeLadder(object param) {
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
        ladderAnimationHelper = new GameObject("HelicopterLadderHelper").transform;
    }

    public void ClimbLadder() {
        InitializeLadderFixtures();
    }

    public void Destroy() {
        Destroy(ladderAnimationHelper.gameObject);
        Destroy(setupObject);
    }

    void InitializeLadderFixtures() {
        // The setup rides on the player's capReference with its local offset and rotation zeroed,
        // so it follows the player through the flight.
        setupObject.transform.SetParent(GameManager.Instance.currentPlayer.capReference);
        setupObject.transform.localPosition = Vector3.zero;
        setupObject.transform.localRotation = Quaternion.identity;
        CreateHelicopterPath1();
        Debug.Log("SNL Target Pos : " + GameManager.Instance.currentPlayer.snlTargetPosition);
    }
    void CreateHelicopterPath() {
        wayPoints.Clear();
       GameObject h= GameObject.CreatePrimitive(PrimitiveType.Cube);
        h.transform.position = GameManager.Instance.currentPlayer.transform.position;
        h.transform.rotation = GameManager.Instance.currentPlayer.transform.rotation;
        Transform forwardPartitioner = h.transform;
        wayPoints.Add(GameManager.Instance.currentPlayer.transform.position);

        h = GameObject.CreatePrimitive(PrimitiveType.Cube);
        h.transform.position = forwardPartitioner.position
            + (forwardPartitioner.right * 10f + forwardPartitioner.up * 10f
            + forwardPartitioner.forward * 15f);
        wayPoints.Add(h.transform.position);

        int indx = GameManager.Instance.turnCounter;
        Transform target = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].differentStairPosParent[indx];
        h = GameObject.CreatePrimitive(PrimitiveType.Cube);
        h.transform.position = target.position
            + (forwardPartitioner.right * 10f + forwardPartitioner.up * 10f
            + forwardPartitioner.forward * 15f);
        wayPoints.Add(h.transform.position);

        h = GameObject.CreatePrimitive(PrimitiveType.Cube);
        h.transform.position = target.position;
        wayPoints.Add(h.transform.position);

        currentWaypoint = 1;
    }

    /// <summary>
    /// Adds one waypoint per stair from currentStairPosition to snlTargetPosition inclusive. Both
    /// end points use this player's slot differentStairPosParent[turnCounter], with the last raised
    /// 0.1, while the stairs between use middlePoint raised 2. For stairs 10 to 14 this gives 5
    /// waypoints, so the flight has 4 segments.
    /// </summary>
    void CreateHelicopterPath1() {
        currentWaypoint = 1;
        int indx = GameManager.Instance.turnCounter;
        for (int i = GameManager.Instance.currentPlayer.currentStairPosition; i <= GameManager.Instance.currentPlayer.snlTargetPosition; i++) {
            if (i == GameManager.Instance.currentPlayer.currentStairPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[indx].position);
            } else if (i == GameManager.Instance.currentPlayer.snlTargetPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[indx].position + Vector3.up * .1f);
            } else {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint.position + Vector3.up * 2f);
            }
        }
        // The controller is switched off before the coroutines start writing the player's
        // transform. LadderClimbAnimation2 switches it back on after the last segment.
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
        StartCoroutine(AnimationStarter());
        PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.HelicopterLadder);
    }


    /// <summary>
    /// With rate 2, i goes from 0 to 1 in about half a second, and ladderClimbCurve shapes the
    /// scale from 0.05 to full size. FlapOff runs the same curve from full size back down.
    /// </summary>
    IEnumerator FlapOn() {
        float rate = 2f;
        float i = 0;
        while(i < 1) {
            i += rate * Time.deltaTime;
            setupObject.transform.localScale = Vector3.Lerp(Vector3.one * .05f, Vector3.one, LadderController.instance.ladderClimbCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator FlapOff() {
        float rate = 2f;
        float i = 0;
        while (i < 1) {
            i += rate * Time.deltaTime;
            setupObject.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * .05f, LadderController.instance.ladderClimbCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// CurvedTimeAnimator is started without waiting, so it keeps feeding distance and
    /// displacementRate while the segment flight runs. Turn over is raised 0.5 s after the
    /// flap-off, just before the setup is destroyed.
    /// </summary>
    IEnumerator AnimationStarter() {
        yield return StartCoroutine(FlapOn());
        StartCoroutine(CurvedTimeAnimator());
        yield return StartCoroutine(LadderClimbAnimation2());
        yield return StartCoroutine(FlapOff());
        yield return new WaitForSeconds(.5f);
        PlayerControl.RaiseTurnOver();
        Destroy(setupObject);
    }

    IEnumerator LadderClimbAnimation2() {
        // The pivot sits on the world vertical axis at the first waypoint's height and faces that
        // waypoint, so initDistance is the horizontal radius to the start. maxDistance is the
        // distance to a point 8 units above it, sqrt(r²+64); with r = 6 it is 10. The player's
        // radius grows toward maxDistance as distance rises.
        ladderAnimationHelper.position = new Vector3(0, wayPoints[0].y, 0);
        ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
        initDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0]);
        maxDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0] + Vector3.up * 8f);
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyTake);

        int i = 1;
        while (i < wayPoints.Count) {
            // FlyLand is set just before the final segment starts.
            if (i == wayPoints.Count - 1) {
                GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyLand);
            }
            yield return StartCoroutine(ClimbHelperAnimator(i));
            i++;
        }
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Raises the pivot from its current position to the waypoint's height plus distance*8 and
    /// turns it toward the waypoint, both lerped by i, which grows by displacementRate each frame.
    /// The player eases toward the pivot position plus forward times the blended radius at
    /// 10×deltaTime per frame, so it trails that point instead of snapping to it.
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
        
        Vector3 prevPos = GameManager.Instance.currentPlayer.thisTransform.position;

        while (i < 1)
        {
            i += displacementRate;

            targetPosition.y = targetPoint.y + (distance * 8);
            ladderAnimationHelper.position = Vector3.Lerp(initPos, targetPosition, i);
            targetRot = Quaternion.LookRotation((wayPoints[iter] - new Vector3(0, wayPoints[iter].y + (distance*8f), 0)).normalized);
            ladderAnimationHelper.rotation = Quaternion.Lerp(initRot, targetRot, i);

            GameManager.Instance.currentPlayer.thisTransform.position = Vector3.Lerp(
                GameManager.Instance.currentPlayer.thisTransform.position,
                ladderAnimationHelper.position + ladderAnimationHelper.forward * Mathf.Lerp(initDistance, maxDistance, distance),
                Time.deltaTime * 10);

            // The facing direction keeps only the horizontal movement since the previous frame, so
            // the player turns toward where it is heading without pitching.
            Vector3 toRot = GameManager.Instance.currentPlayer.thisTransform.position - new Vector3(prevPos.x, GameManager.Instance.currentPlayer.thisTransform.position.y, prevPos.z);
            GameManager.Instance.currentPlayer.thisTransform.rotation = Quaternion.Lerp(GameManager.Instance.currentPlayer.thisTransform.rotation, Quaternion.LookRotation(toRot), Time.deltaTime * 15);
            prevPos = GameManager.Instance.currentPlayer.thisTransform.position;
            yield return 0;
        }
    }

    IEnumerator CurvedTimeAnimator()
    {
        float i = 0;
        // Total time is 0.5 s per waypoint, so 5 waypoints give 2.5 s and a rate of 0.4 per
        // second. currDisplace is ladderClimbCurve scaled by the waypoint count, and its per-frame
        // change becomes displacementRate, so each segment ends once roughly one waypoint's share
        // of the curve has passed.
        float totalStairsToClimb = wayPoints.Count;
        float totalAnimationTime = totalStairsToClimb * eachStepAnimationTime;
        float rate = 1.0f / totalAnimationTime;

        float prevDisplace = 0;
        float currDisplace = 0;
        Vector3 toAngles = new Vector3(50, 0f, 0);
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            distance = LadderController.instance.ladderDistanceCurve.Evaluate(i);
            currDisplace = LadderController.instance.ladderClimbCurve.Evaluate(i) * totalStairsToClimb;

            // The climb controller tilts up to 50 degrees on X. Vector3.Lerp clamps its factor, so
            // the full tilt holds whenever distance is 1/3 or more. displacementRate keeps its
            // last value after this loop ends, and later segments go on using it.
            GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, toAngles, distance * 3);
            displacementRate = Mathf.Abs(currDisplace - prevDisplace);
            prevDisplace = currDisplace;
            yield return 0;
        }
        GameManager.Instance.currentPlayer.climbController.transform.localEulerAngles = Vector3.zero;
    }
}
