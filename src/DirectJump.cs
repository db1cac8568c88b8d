/*
 * Chest power that makes the current player leap to a random stair. Execute creates a camera
 * helper object and Dispose destroys it. For off-board openings the dice camera is set first. The
 * board sequence shows the target stair and then animates an arc from the player's position to
 * that stair's waypoint. It then sets the logical position and runs the step check. A second path,
 * TeleportStartup with CinematicMovement, moves the camera along the template curves and teleports
 * the player halfway through.
 */
using UnityEngine;
using System.Collections;
public class DirectJump : MonoBehaviour, IPower
{

    /// <summary>
    /// Read from ChestManager on each access; only CinematicMovement uses its curves and
    /// maxDistance.
    /// </summary>
    public DarkSpellTemplate template
    {
        get
        {
            return ChestManager.Instance.directJumpTemplate;
        }
    }

    /// <summary>
    /// Created in Execute and destroyed in Dispose; CinematicMovement animates it as a pivot that
    /// the camera is placed in front of.
    /// </summary>
    Transform cameraViewVector;

    int targetStair;
    int currentStair;
    /// <summary>
    /// toVector is the target transform used by the cinematic path and the teleport; the board jump
    /// uses the from and to vectors instead.
    /// </summary>
    Transform fromVector, toVector;
    GameObject setupObject;
    /// <summary>
    /// Makes the teleport happen once per cinematic, at the halfway point.
    /// </summary>
    bool isJumped = false;
    Vector3 from;
    Vector3 to;
    /// <summary>
    /// Keeps the DisMount trigger to a single fire per jump.
    /// </summary>
    bool isLand = false;
    private float waitBeforeJumpTime = 0.75f;
    /// <summary>
    /// timeToLand is a fraction of jump progress from 0 to 1, not seconds; waitBeforeJumpTime is in
    /// seconds.
    /// </summary>
    private float timeToLand = 0.8f;

    Animator characterAnimator;



    void TeleportPlayerToTarget()
    {
        // The player is deactivated while moved and rotated, then reactivated. It ends facing
        // toVector's direction turned 180 degrees about the vertical axis.
        GameManager.Instance.currentPlayer.gameObject.SetActive(false);
        GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
        GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up * 180f;
        GameManager.Instance.currentPlayer.gameObject.SetActive(true);
    }

    void DoPostTeleportStuff()
    {

    }

    void SetCameraState()
    {
        // Copies the helper's pose onto CameraScenematic's walk-cycle transform.
        CameraScenematic.instance.walkCycleVector.position = (cameraViewVector.position);
        CameraScenematic.instance.walkCycleVector.rotation = (cameraViewVector.rotation);
    }

    public void Execute()
    {
        // The helper is created before branching; Dispose destroys it, so Execute must have run
        // before Dispose is called.
        cameraViewVector = (new GameObject("DarkSpellCameraHelper")).transform;

        if (!ChestManager.Instance.chestOpenOnBoard)
        {
            StartCoroutine(ExecutePowerByDelay());
        }
        else
        {
            StartCoroutine(ExecutePowerOnBoardByDelay());
        }
    }

    /// <summary>
    /// Dispose this object.
    /// </summary>
    public void Dispose()
    {
        Destroy(cameraViewVector.gameObject);
        Destroy(this);
    }

    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    #region TESTING
    IEnumerator ExecutePowerOnBoardByDelay()
    {


        // The target is re-rolled while it equals the current stair, so the player always lands on
        // a different stair, which may lie behind as well as ahead.
        int randomNo = SNLRandom.Range(1, GlobalProperties.totalGameplayStair - 10);
        while (randomNo == GameManager.Instance.currentPlayer.currentStairPosition)
        {
            randomNo = SNLRandom.Range(1, GlobalProperties.totalGameplayStair - 10);
        }
        DiceSwipeControl.Instance.isDiceThrowable = false;
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Spring to : " + randomNo, PowerType.DirectJump, string.Empty);
        // Positions are captured before the display wait. wayPoints is indexed by randomNo - 1, so
        // stair 1 is waypoint 0. BoardView's players are indexed by turnCounter here.
        from = BoardView.instace.players[GameManager.Instance.turnCounter].transform.position;
        to = BoardView.instace.wayPoints[randomNo - 1].position;
        characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<UICharacterConfig>().animator;
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        BoardView.instace.uiChest.HideChest();
        yield return new WaitForSeconds(1);
        StartCoroutine(JumpOnBoard(1.5f, randomNo));
    }


    IEnumerator JumpOnBoard(float time, int jumpTo)
    {
        // Faces the character toward the target in the horizontal plane: LookRotation points at
        // it, and then pitch and roll are zeroed.
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation(to - from);
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles = new Vector3(0, BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles.y, 0);
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = from;
        float i = 0.0f;
        // With time 1.5, the rate is about 0.667 per second, so i reaches 1 after roughly 1.5 s of
        // frames; the last frame can carry i past 1.
        float rate = 1.0f / time;
        characterAnimator.SetTrigger("Climbing");
        yield return new WaitForSeconds(waitBeforeJumpTime);
        isLand = false;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // Horizontal travel follows jumpPositionCurve between from and to, and jumpCurve adds
            // a vertical arc scaled by 2.2 units.
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp(from, to, BoardView.instace.jumpPositionCurve.Evaluate(i));
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position += Vector3.up * 2.2f * BoardView.instace.jumpCurve.Evaluate(i);
            // DisMount fires once, when progress first reaches timeToLand.
            if (!isLand && i >= timeToLand)
            {
                isLand = true;
                characterAnimator.SetTrigger("DisMount");
            }
            yield return null;
        }
        // The logical board position is set only after the visual arc. After a further 2 s the
        // step check at jumpTo runs, with its last argument true for normal openings and false for
        // manual ones.
        GameManager.Instance.currentPlayer.SetPosition(jumpTo, 0.5f);
        yield return new WaitForSeconds(2);
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, false, true);
        }
        else
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, false, false);
        }
    }
    #endregion
    #region DIRECTJUMP_ORIGINAL

    IEnumerator TeleportStartup()
    {
        yield return StartCoroutine(CinematicMovement());
        DoPostTeleportStuff();
    }

    IEnumerator CinematicMovement()
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        yield return 0;
        Transform camera = CameraScenematic.instance.thisTransform;

        cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
        cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);

        Vector3 initPos = cameraViewVector.position;
        Quaternion initRot = cameraViewVector.rotation;

        Vector3 targetPos = new Vector3(0f, toVector.position.y, 0f);
        Quaternion targetRot = Quaternion.LookRotation((toVector.position + Vector3.up * 6f - targetPos).normalized);

        float initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
        // Example: stairs 10 apart give 2, clamped to 1 s; stairs 2 apart give 0.4, clamped to 0.5
        // s. maxDepth is animationTime times half of maxDistance, kept between the starting depth
        // and maxDistance.
        float animationTime = Mathf.Clamp(Mathf.Abs(currentStair - targetStair) / 5f, 0.5f, 1f);
        float maxDepth = Mathf.Clamp(animationTime * (template.maxDistance / 2f), initialDepth, template.maxDistance);

        float rate = 1f / animationTime;

        float i = 0f;

        Quaternion initCameraRotation = camera.rotation;
        Vector3 initCameraPos = camera.position;

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            // The teleport happens once, when progress first reaches 0.5.
            if (i >= 0.5f && isJumped == false)
            {
                isJumped = true;
                TeleportPlayerToTarget();
            }

            cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
            cameraViewVector.rotation = Quaternion.Slerp(initRot, targetRot, template.rotationCurve.Evaluate(i));

            // The camera eases toward a point in front of the helper, at a depth blended from
            // initialDepth to maxDepth. Its height is clamped to 12 to 150, and it turns toward
            // the player.
            camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i))), template.cameraPositionCurve.Evaluate(i));
            camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12f, 150f), camera.position.z);

            camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));
            yield return 0;
        }
        cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
        cameraViewVector.rotation = Quaternion.Slerp(initRot, targetRot, template.rotationCurve.Evaluate(i));

        camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i))), template.cameraPositionCurve.Evaluate(i));
        camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12f, 150f), camera.position.z);

        camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));
    }

    #endregion
    public PowerType GetPowerType()
    {
        return PowerType.DirectJump;
    }
}
