/*
 * Carries out the swap-position power. It picks a random eligible opponent and shows a chest
 * message. It then animates the current player's board figure and the opponent's figure jumping
 * along arcs onto each other's squares, and commits both new squares through
 * PlayerControl.SetPosition. Execute starts the chain; when the chest was not opened on the board,
 * it first moves the camera to the dice view and waits 0.2 seconds. CalculateSwappingInfo runs
 * first because every later step reads the swap squares and opponent index it stores in fields.
 * The current player's jump starts the opponent's jump shortly after it begins, and the opponent's
 * coroutine ends the sequence by checking its landing square.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwapPosition : MonoBehaviour, IPower
{
    private Transform cameraViewVector;

    /// <summary>
    /// Holds the value returned by GetSwapPlayerId, which is used directly as an index into both
    /// GameManager.Players and BoardView.players.
    /// </summary>
    private int nextTurnIndex;
    private int targetStair;
    private int currentStair;
    private Transform fromVector;
    private Transform toVector;
    private GameObject setupObject;
    private bool isJumped = false;

    /// <summary>
    /// Swap squares in 1-based board numbering; square 0 is stored as 1, and the figure waypoint
    /// for square n is wayPoints[n - 1].
    /// </summary>
    private int myFromPos;
    private int myToPos;
    private int oponentFromPos;
    private int oponentToPos;
    private int myTurnIndex;
    private int oponentTurnIndex;

    private Transform greenSwap;
    private Transform redSwap;
    private SwapPositionSetup swapPosSetup;

    private Vector3 from;
    private Vector3 to;

    /// <summary>
    /// These are the seconds between the Climbing trigger and the start of the arc, and the
    /// fraction of the arc after which DisMount fires; with a 1.5 second jump, DisMount comes about
    /// 1.2 seconds into the arc.
    /// </summary>
    private float waitBeforeJumpTime = 0.75f;
    private float timeToLand = 0.8f;
    private bool isLand = false;
    private bool isLandOther = false;
    /// <summary>
    /// Guards the single start of the opponent's jump from inside the current player's jump loop;
    /// nothing resets it, so one component starts the opponent's jump at most once.
    /// </summary>
    private bool isOtherPlayerJumped = false;

    private Animator characterAnimator;
    private Animator otherCharacterAnimator;
    private Transform otherCharacter;


    /// <summary>
    /// Reuses the camera curves and maxDistance of the direct jump power's template.
    /// </summary>
    public DarkSpellTemplate template
    {
        get { return ChestManager.Instance.directJumpTemplate; }
    }


    public void Execute()
    {
        // A new camera helper transform is created on each execution; CinematicMovement reads and
        // moves it.
        cameraViewVector = new GameObject("DarkSpellCameraHelper").transform;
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
    /// Removes the SwapSetup display if StartSwapPosition created one, then removes this component.
    /// </summary>
    public void Dispose()
    {
        if (greenSwap != null)
        {
            Destroy(greenSwap.gameObject);
        }

        Destroy(this);
    }

    /// <summary>
    /// Candidates are all players except the one at turnCounter; the result is a playerId, or -1
    /// when nobody qualifies.
    /// </summary>
    public static int GetSwapPlayerId()
    {
        List<PlayerControl> players = new List<PlayerControl>();
        for (int i = 0; i < GameManager.Instance.Players.Count; i++)
        {
            if (i != GameManager.Instance.turnCounter)
            {
                players.Add(GameManager.Instance.Players[i].GetComponent<PlayerControl>());
            }
        }


        // Walks backwards so removing an entry does not shift entries still to be checked. A
        // player is dropped if disconnected, if their square is a snake or ladder end (the check
        // returns above 0), or if they are still on square 0.
        for (int i = players.Count - 1; i >= 0; i--)
        {
            if (MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Contains(players[i].playerId))
            {
                players.Remove(players[i]);
            }
            else if (SandLGenration.Instance.CheckForSnakeAndLadderTailAndMouthPosition(players[i].currentStairPosition) > 0)
            {
                players.Remove(players[i]);
            }
            else if (players[i].currentStairPosition == 0)
            {
                players.Remove(players[i]);
            }
        }

        if (players.Count > 0)
        {
            // Picks one remaining candidate at random through SNLRandom.
            return players[SNLRandom.Range(0, players.Count)].playerId;
        }
        else
        {
            return -1;
        }
    }




    private void TeleportPlayerToTarget()
    {
        // Commits the crossed positions at once: the current player takes the opponent's square
        // and the opponent takes the current player's old one.
        GameManager.Instance.currentPlayer.SetPosition(myToPos, 0.5f);
        GameManager.Instance.Players[oponentTurnIndex].GetComponent<PlayerControl>().SetPosition(myFromPos, 0.5f);
    }


    private void DoPostTeleportStuff()
    {
    }


    private void CalculateSwappingInfo()
    {
        // The opponent is chosen once here; later steps use nextTurnIndex and oponentTurnIndex for
        // the same player.
        nextTurnIndex = GetSwapPlayerId();
        myTurnIndex = GameManager.Instance.turnCounter;
        oponentTurnIndex = nextTurnIndex;

        // Square 0 becomes 1 so the waypoint index pos - 1 is never -1. For example, a player on 0
        // swapping with one on 37 gives myFromPos 1 and myToPos 37, and the opponent's pair is the
        // reverse, 37 to 1.
        myFromPos = GameManager.Instance.currentPlayer.currentStairPosition == 0 ? 1 : GameManager.Instance.currentPlayer.currentStairPosition;
        myToPos = GameManager.Instance.Players[nextTurnIndex].GetComponent<PlayerControl>().currentStairPosition == 0 ? 1 : GameManager.Instance.Players[nextTurnIndex].GetComponent<PlayerControl>().currentStairPosition;

        oponentFromPos = myToPos;
        oponentToPos = myFromPos;

        // currentStair and targetStair feed the camera timing in CinematicMovement; fromVector and
        // toVector are the current player's own slot (chosen by turnCounter) on the start and
        // target squares.
        targetStair = myToPos;
        currentStair = myFromPos;

        fromVector = GameManager.Instance.currentPlayer.wayPoints[currentStair].differentStairPosParent[GameManager.Instance.turnCounter];
        toVector = GameManager.Instance.currentPlayer.wayPoints[targetStair].differentStairPosParent[GameManager.Instance.turnCounter];
    }

    private void EnableOtherPlayer()
    {
        // Only the opponent's figure is touched: it is activated, placed one unit above its
        // waypoint, and its animator is cached for SwapOtherWithPlayer. The index
        // currentStairPosition - 1 relies on GetSwapPlayerId having excluded players on square 0.
        for (int i = 0; i < BoardView.instace.players.Count; i++)
        {
            if (i == nextTurnIndex)
            {
                BoardView.instace.players[i].gameObject.SetActive(true);
                BoardView.instace.players[i].transform.position = BoardView.instace.wayPoints[GameManager.Instance.Players[i].GetComponent<PlayerControl>().currentStairPosition - 1].position + Vector3.up;
                otherCharacterAnimator = BoardView.instace.players[i].GetComponent<UICharacterConfig>().animator;
            }
        }
    }


    private void StartSwapPosition()
    {
        // Spawns the SwapSetup display 18 units in front of the main camera with the camera's
        // rotation, so it faces the viewer. The clones, numbers and names are set before
        // StartAnimation, so they are in place when its delayed trigger fires.
        greenSwap = ((GameObject)Instantiate(Resources.Load<GameObject>("Powers/SwapSetup"), Camera.main.transform.position + (Camera.main.transform.forward * 18), Camera.main.transform.rotation)).GetComponent<Transform>();
        swapPosSetup = greenSwap.GetComponentInChildren<SwapPositionSetup>();
        swapPosSetup.SetCharacter(GameManager.Instance.Players[myTurnIndex], GameManager.Instance.Players[oponentTurnIndex], myFromPos, myToPos);
        swapPosSetup.SetStairPos(myFromPos, myToPos);
        swapPosSetup.SetName(GameManager.Instance.Players[myTurnIndex].name, GameManager.Instance.Players[oponentTurnIndex].name);
        swapPosSetup.StartAnimation();
    }


    private void SetCameraState()
    {
        // Copies the helper's pose onto the cinematic camera's walk-cycle target.
        CameraScenematic.instance.walkCycleVector.position = cameraViewVector.position;
        CameraScenematic.instance.walkCycleVector.rotation = cameraViewVector.rotation;
    }

    private IEnumerator ExecutePowerByDelay()
    {
        // Moves the camera to the dice view and gives it 0.2 seconds before the board sequence
        // begins.
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    private IEnumerator ExecutePowerOnBoardByDelay()
    {
        // The swap info and the opponent transform must be set before EnableOtherPlayer and the
        // jump coroutines, which read them.
        CalculateSwappingInfo();
        otherCharacter = BoardView.instace.players[nextTurnIndex].transform;

        EnableOtherPlayer();

        DiceSwipeControl.Instance.isDiceThrowable = false;
        characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<UICharacterConfig>().animator;
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Swap position with " + GameManager.Instance.Players[oponentTurnIndex].name, PowerType.SwapPosition);
        // The message stays for powerDisplayTime, then one more second passes after hiding it
        // before the jump starts.
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        BoardView.instace.uiChest.HideChest();
        yield return new WaitForSeconds(1f);
        StartCoroutine(SwapPlayerWithOther(1.5f, myToPos));
    }

    private IEnumerator SwapPlayerWithOther(float time, int jumpTo)
    {
        // Faces the current figure along the line from its start waypoint to its target waypoint
        // before the Climbing animation.
        BoardView.instace.players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation(BoardView.instace.wayPoints[myToPos - 1].position - BoardView.instace.wayPoints[myFromPos - 1].position);
        float i = 0;
        float rate = 1 / time;

        characterAnimator.SetTrigger("Climbing");

        yield return new WaitForSeconds(waitBeforeJumpTime);
        isLand = false;

        // i runs from 0 to 1 over time seconds (1.5 s gives a rate of about 0.667 per second);
        // jumpPositionCurve shapes the ground path and 2.2 times jumpCurve is added as height.
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp(BoardView.instace.wayPoints[myFromPos - 1].position, BoardView.instace.wayPoints[myToPos - 1].position, BoardView.instace.jumpPositionCurve.Evaluate(i));
            BoardView.instace.players[GameManager.Instance.turnCounter].transform.position += Vector3.up * 2.2f * BoardView.instace.jumpCurve.Evaluate(i);

            // Once i reaches 0.05 (about 0.075 s into a 1.5 s arc), the opponent's jump starts; it
            // then waits its own 0.75 s before moving, so the two arcs overlap but are offset.
            if (i >= 0.05f && !isOtherPlayerJumped)
            {
                isOtherPlayerJumped = true;
                StartCoroutine(SwapOtherWithPlayer(1.5f, myFromPos));
            }

            if (!isLand && i >= timeToLand)
            {
                isLand = true;
                characterAnimator.SetTrigger("DisMount");
            }

            yield return null;
        }


        // The logical square is committed only after the arc ends; jumpTo here is myToPos.
        GameManager.Instance.currentPlayer.SetPosition(jumpTo, 0.5f);

    }

    private IEnumerator SwapOtherWithPlayer(float time, int jumpTo)
    {
        // Mirrors SwapPlayerWithOther for the opponent: the figure faces and moves from myToPos
        // back to myFromPos, with a lower 1.5 height factor.
        otherCharacter.rotation = Quaternion.LookRotation(BoardView.instace.wayPoints[myFromPos - 1].position - BoardView.instace.wayPoints[myToPos - 1].position);
        float i = 0;
        float rate = 1 / time;

        otherCharacterAnimator.SetTrigger("Climbing");

        yield return new WaitForSeconds(waitBeforeJumpTime);
        isLandOther = false;

        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            otherCharacter.position = Vector3.Lerp(BoardView.instace.wayPoints[myToPos - 1].position, BoardView.instace.wayPoints[myFromPos - 1].position, BoardView.instace.jumpPositionCurve.Evaluate(i));
            otherCharacter.position += Vector3.up * 1.5f * BoardView.instace.jumpCurve.Evaluate(i);

            if (!isLandOther && i >= timeToLand)
            {
                isLandOther = true;
                otherCharacterAnimator.SetTrigger("DisMount");
            }

            yield return null;
        }

        // Commits the opponent on myFromPos and waits two seconds. It then runs the board's square
        // check on that square, with both flags true unless the chest was opened manually. This
        // coroutine is the last step of the swap.
        GameManager.Instance.Players[nextTurnIndex].GetComponent<PlayerControl>().SetPosition(jumpTo, 0.5f);

        yield return new WaitForSeconds(2);

        if (!ChestManager.Instance.isManualOpenChest)
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, true, true);
        }
        else
        {
            BoardView.instace.CheckForElementsOnStep(jumpTo, false, false);
        }




    }

    private IEnumerator TeleportStartup()
    {
        // Runs the whole camera move before DoPostTeleportStuff.
        yield return StartCoroutine(CinematicMovement());
        DoPostTeleportStuff();
    }

    private IEnumerator CinematicMovement()
    {
        // Takes the cinematic camera out of its own mode and waits a frame before driving the
        // camera transform directly.
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        yield return 0;

        Transform camera = CameraScenematic.instance.thisTransform;
        cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
        cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);

        Vector3 initPos = cameraViewVector.position;
        Quaternion initRot = cameraViewVector.rotation;

        Vector3 targetPos = new Vector3(0, toVector.position.y, 0);
        Quaternion targetRot = Quaternion.LookRotation(((toVector.position + Vector3.up * 6) - targetPos).normalized);

        float initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
        // Duration grows with the squares crossed, at one second per five, clamped to 1–4 s; from
        // 3 to 28 gives 25 / 5 = 5, clamped to 4. maxDepth scales with that time and stays between
        // the starting distance and four times template.maxDistance.
        float animationTime = Mathf.Clamp((Mathf.Abs(currentStair - targetStair) / 5f), 1f, 4f);
        float maxDepth = Mathf.Clamp(animationTime * ((float)template.maxDistance * 4 / 2), initialDepth, template.maxDistance * 4);

        float rate = 1 / animationTime;
        float i = 0;
        Quaternion initCameraRotation = camera.rotation;
        Vector3 initCameraPos = camera.position;

        while (i < 1f)
        {
            i += rate * Time.deltaTime;

            // At the halfway point, once only, the display is spawned and both positions are
            // committed, and the camera holds for three seconds before resuming.
            if (i >= 0.5f && !isJumped)
            {
                isJumped = true;
                StartSwapPosition();
                TeleportPlayerToTarget();
                yield return new WaitForSeconds(3);
            }


            cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
            cameraViewVector.rotation = Quaternion.Slerp(initRot, targetRot, template.rotationCurve.Evaluate(i));
            camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i))), template.cameraPositionCurve.Evaluate(i));
            // Camera height is kept between 12 and 150 while the camera turns toward the current
            // player.
            camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150), camera.position.z);
            camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));



            yield return 0;
        }


        // Applies the pose for the final i once more after the loop's last yield.
        cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
        cameraViewVector.rotation = Quaternion.Slerp(initRot, targetRot, template.rotationCurve.Evaluate(i));
        camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i))), template.cameraPositionCurve.Evaluate(i));
        camera.position = new Vector3(camera.position.x, Mathf.Clamp(camera.position.y, 12, 150), camera.position.z);
        camera.rotation = Quaternion.Lerp(initCameraRotation, Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i));
    }

    private IEnumerator PlayTrailAnimation()
    {
        // Moves the green display and then the red one along the stairs between their squares, one
        // after the other. Each move takes 0.2 s, at heights of 4 and 8 units.
        yield return StartCoroutine(MoveTo(greenSwap, myFromPos, myToPos, myTurnIndex, 4, 0.2f));
        yield return StartCoroutine(MoveTo(redSwap, oponentFromPos, oponentToPos, oponentTurnIndex, 8, 0.2f));
    }

    private IEnumerator MoveTo(Transform trans, int from, int to, int turnCount, float offset, float time)
    {
        yield return null;
        // The time is split evenly over the square count, but only squares strictly between from
        // and to are visited; from 3 to 7 with 0.2 s gives chunks of 0.05 s and visits 4, 5 and 6.
        // A backward move counts down the same way.
        int steps = Mathf.Abs(to - from);
        float timeChunks = time / steps;
        if (to - from >= 0)
        {
            for (int i = from + 1; i < to; i ++)
            {
                yield return StartCoroutine(Move(trans, SandLGenration.Instance.StairsConfig[i].differentStairPosParent[turnCount].position + Vector3.up * offset, timeChunks));
            }
        }
        else
        {
            for (int i = from - 1; i > to; i--)
            {
                yield return StartCoroutine(Move(trans, SandLGenration.Instance.StairsConfig[i].differentStairPosParent[turnCount].position + Vector3.up * offset, timeChunks));
            }
        }
    }

    private IEnumerator Move(Transform trans, Vector3 toPos, float time)
    {
        float i = 0;
        float rate = 1 / time;
        // Lerps from the transform's current position each frame, so the step eases in and lands
        // on toPos once i reaches 1.
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            trans.position = Vector3.Lerp(trans.position, toPos, i);
            yield return 0;
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.SwapPosition;
    }
}
