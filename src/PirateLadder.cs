/*
 * Plays the pirate character's ladder move as one timed coroutine sequence. ClimbLadder builds the
 * stair waypoints, turns off the character controller and starts AnimationStarter. That sequence
 * drops an anchor beside the character and parents it to the character. It then lifts both 20
 * units, places the player at the target stair and switches camera modes. Finally it plays the
 * landing state and sends the anchor back up before raising the turn-over event. InitializeLadder
 * must run first, because the helper transform and setupObject it creates are used afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PirateLadder : BaseLadder, ILadder {
    public AnimationCurve rateCurve;

    bool isStart;
    int currentWaypoint;

    Transform ladderAnimationHelper;

    float displacementRate;
    float initDistance;
    float maxDistance;
    float distance;

    /// <summary>
    /// Filled by CreateMovementPath1 with one position per stair index, from the current stair to
    /// the target inclusive.
    /// </summary>
    List<Vector3> wayPoints = new List<Vector3>();

    float eachStepAnimationTime = 0.2f;
    GameObject blastOffParticles;
    GameObject smokeParticles;
    GameObject cloudReference;
    GameObject pirateAnchor;

    public Transform CurrentStairsPosition => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].middlePoint;
    public Transform TargetStairsIndex => GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].middlePoint;

    public override void Awake () {
        setupPrefabName = "LaddersSetup/HelicopterLadderSetup";
        setupPrefabName = "LaddersSetup/DefaultLadderSetup";
        base.Awake();

        blastOffParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Blast-Effect") as GameObject;
        smokeParticles = Resources.Load("LaddersSetup/AllCharacters/WarriorGirl/Warrior_Girl_Particles") as GameObject;
        pirateAnchor = Resources.Load("LaddersSetup/AllCharacters/Pirate/Anchor-Parent") as GameObject;
    }

    public void InitializeLadder(object prop = null) {
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        ladderAnimationHelper = new GameObject("FatManLadderHelper").transform;
    }

    public void ClimbLadder() {
        InitializeLadderFixtures();
    }

    /// <summary>
    /// The calls with an argument resolve to UnityEngine.Object.Destroy, not to this parameterless
    /// method; ladderAnimationHelper is null unless InitializeLadder ran.
    /// </summary>
    public void Destroy () {
        Destroy(ladderAnimationHelper.gameObject);
        Destroy(setupObject);
    }

    void InitializeLadderFixtures() {
        CreateMovementPath1();
    }

    void CreateMovementPath1 () {
        currentWaypoint = 1;
        // turnCounter picks which child of differentStairPosParent gives the start and end points,
        // so they vary by turn.
        int currentTurn = GameManager.Instance.turnCounter;

        // With current stair 4 and target 7 the list gets four points: stair 4's slot, the middle
        // points of 5 and 6 raised 3 units, and stair 7's slot raised 0.1. Equal indices give one
        // point from the first branch; a target below the current stair adds nothing, and
        // wayPoints[0] is then read with no element.
        for (int i = GameManager.Instance.currentPlayer.currentStairPosition; i <= GameManager.Instance.currentPlayer.snlTargetPosition; i++) {
            if (i == GameManager.Instance.currentPlayer.currentStairPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[currentTurn].position);
            } else if (i == GameManager.Instance.currentPlayer.snlTargetPosition) {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].differentStairPosParent[currentTurn].position + Vector3.up * 0.1f);
            } else {
                wayPoints.Add(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint.position + Vector3.up * 3f);
            }
        }

        // The controller stays off while the transform is moved directly; LadderClimbAnimation2
        // turns it back on after the lift.
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;

        StartCoroutine(AnimationStarter());
    }

    void ClimbLadderToTarget () {
        GameManager.Instance.currentPlayer.SetPositionAtTarget(1);
    }

    /// <summary>
    /// Waits for the whole climb plus half a second before ending the turn and removing the setup
    /// object.
    /// </summary>
    IEnumerator AnimationStarter () {
        yield return StartCoroutine(LadderClimbAnimation2());
        yield return new WaitForSeconds(0.5f);

        PlayerControl.RaiseTurnOver();
        Destroy(setupObject);
    }

    IEnumerator LadderClimbAnimation2 () {
        // The helper sits on the world Y axis at the start point's height, facing it; initDistance
        // is its horizontal gap to that point and maxDistance the gap to a point 8 units higher.
        ladderAnimationHelper.position = new Vector3(0, wayPoints[0].y, 0);
        ladderAnimationHelper.rotation = Quaternion.LookRotation((wayPoints[0] - ladderAnimationHelper.position).normalized);
        initDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0]);
        maxDistance = Vector3.Distance(ladderAnimationHelper.position, wayPoints[0] + Vector3.up * 8);

        Vector3 eularAngles = GameManager.Instance.currentPlayer.thisTransform.eulerAngles + new Vector3(90, -111, 0);

        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        // Spawns the anchor 1.8 units to the character's right and 4 up. It takes the character's
        // facing, is pushed 0.35 along it and is turned 90 degrees about its own vertical axis.
        GameObject anchor = Instantiate(pirateAnchor, character.position + character.right * 1.8f + Vector3.up * 4, Quaternion.identity) as GameObject;
        anchor.transform.rotation = character.rotation;
        anchor.transform.position += anchor.transform.forward * 0.35f;
        anchor.transform.localEulerAngles += new Vector3(0, 90, 0);
        yield return StartCoroutine(AnchorDownAnimation(anchor.transform, anchor.transform.position, 1));

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyTake);
        yield return new WaitForSeconds(2.5f);

        // As a child, the anchor rides along with the character during the 20-unit lift and any
        // later move of its transform.
        anchor.transform.parent = character;

        PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.None);

        yield return StartCoroutine(AnchorAnimation(character, 0.5f));
        ClimbLadderToTarget();
        GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;
        PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.TowerScenematics);
        yield return new WaitForSeconds(2);

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.FlyLand);
        yield return new WaitForSeconds(1.5f);

        // Not awaited: the half-second rise runs during the 2-second wait below, so it normally
        // destroys the anchor before this coroutine returns.
        StartCoroutine(AnchorUpAnimation(anchor.transform, 0.5f));
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// i grows by Time.deltaTime / time, so with time 1 at 60 frames per second the drop takes
    /// about 60 frames. Because i advances before the clamped Lerp, the last frame lands exactly on
    /// targetPosition.
    /// </summary>
    IEnumerator AnchorDownAnimation (Transform anchor, Vector3 targetPosition, float time) {
        Vector3 fromPosition = targetPosition + Vector3.up * 20;
        Vector3 toPosition = targetPosition;
        float i = 0, rate = 1 / time;

        while (i < 1f) {    // Start this transition.
            i += Time.deltaTime * rate;
            anchor.position = Vector3.Lerp(fromPosition, toPosition, i);
            yield return 0;
        }
    }

    IEnumerator AnchorAnimation (Transform characterObject, float time) {
        Vector3 fromPosition = characterObject.position;
        Vector3 toPosition = characterObject.position + Vector3.up * 20;
        float i = 0, rate = 1 / time;

        while (i < 1f) {    // Start this transition.
            i += Time.deltaTime * rate;
            characterObject.position = Vector3.Lerp(fromPosition, toPosition, i);
            yield return 0;
        }
    }

    /// <summary>
    /// Same linear rise as AnchorAnimation, after which the anchor object is destroyed.
    /// </summary>
    IEnumerator AnchorUpAnimation (Transform anchor, float time) {
        Vector3 fromPosition = anchor.position;
        Vector3 toPosition = fromPosition + Vector3.up * 20;
        float i = 0, rate = 1 / time;

        while (i < 1f) {    // Start this transition.
            i += Time.deltaTime * rate;
            anchor.position = Vector3.Lerp(fromPosition, toPosition, i);
            yield return 0;
        }

        Destroy(anchor.gameObject);
    }
}
