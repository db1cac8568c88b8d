/*
 * Runs one player's move in board-only mode and starts the matching snake or ladder animation.
 * OnMovePlayerTowards updates the player's stair position from the roll and asks PlayerControl to
 * check the new stair. PlayerControl's static events then call the handlers here, which animate
 * the character at the current turn index. The handlers read the stored currPlayer, so a move must
 * set it before those events fire. OnEnable and OnDisable add and remove the event subscriptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardAnimationController : MonoBehaviour
{
    public BoardView boardView;

    public AnimationCurve curveJump;
    public float height;

    PlayerControl currPlayer;

    private void OnEnable()
    {
        PlayerControl.snakeAtThisPosForBoardOnly += PlayerControl_snakeAtThisPosForBoardOnly;
        PlayerControl.ladderAtThisPosForBoardOnly += PlayerControl_ladderAtThisPosForBoardOnly;
    }

    private void OnDisable()
    {
        PlayerControl.snakeAtThisPosForBoardOnly -= PlayerControl_snakeAtThisPosForBoardOnly;
        PlayerControl.ladderAtThisPosForBoardOnly -= PlayerControl_ladderAtThisPosForBoardOnly;
    }

    public void OnMovePlayerTowards( int playerId, int stairsToClimb, PlayerControl currPlayer, bool canChangeTurn = true)
    {
        Debug.LogWarning("ON MOVE PLAYER TOWARDS");
        // Outside board-only mode the call returns at once, so no position changes and no turn
        // event is raised.
        if (!GlobalProperties.isBoardOnly)
        {
            return;
        }

        this.currPlayer = currPlayer;
        // onMove being true means the player stays where they are and the turn passes; a zero roll
        // sets it at once.
        bool onMove = false;
        if (stairsToClimb == 0)
        {
            onMove = true;
        }

        if (!GameManager.Instance.isReversePlay)
        {
            // A forward move is kept only if it stays within the board; with 100 stairs, a player
            // on 97 who rolls 5 would reach 102, so they stay put.
            if ((currPlayer.currentStairPosition + stairsToClimb) <= GlobalProperties.totalGameplayStair &&
                (currPlayer.currentStairPosition + stairsToClimb) > 0)
            {
                currPlayer.currentStairPosition += stairsToClimb;
            }
            else
            {
                onMove = true;
            }
        }
        else
        {
            // In reverse play the player moves back but can't go below stair 1; from stair 3 a
            // roll of 2 reaches 1, while a roll of 3 leaves the player in place.
            if ((currPlayer.currentStairPosition - stairsToClimb) >= 1 &&
               (currPlayer.currentStairPosition + stairsToClimb) > 0)
            {
                currPlayer.currentStairPosition -= stairsToClimb;
            }
            else
            {
                onMove = true;
            }
        }

        if (GameManager.Instance.isReversePlay)
        {
            // The reverse flag is cleared after each call, so it affects only the one move it was
            // set for.
            GameManager.Instance.isReversePlay = false;
        }

        if (!onMove)
        {
            DataManager.Instance.UpdateTotalStairsWalkViaWalk(stairsToClimb);
            currPlayer.CheckForSnakeOrLadderForBoardOnly(currPlayer.currentStairPosition);
        }

        else
        {
            // Resetting the target means no snake or ladder result from an earlier turn remains
            // after a move that didn't happen.
            currPlayer.snlTargetPosition = 0;
        }

        if (onMove)
        {
            PlayerControl.RaiseTurnOver();
        }

        else if (currPlayer.snlTargetPosition == 0 && !currPlayer.CheckForMagicalChest(currPlayer.currentStairPosition, true) && canChangeTurn)
        {
            PlayerControl.RaiseTurnOver();
        }
    }


    IEnumerator ClimbParticularStair(Transform player, int stairNumber)
    {
        float rate = 1;
        float i = 0;
        Vector3 fromPos = player.position;
        // Waypoints are indexed from zero and stairs from one, so stair 1 maps to wayPoints[0].
        Vector3 toPos = BoardView.instace.wayPoints[stairNumber - 1].position;

        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);

        // With rate 1, the hop takes about one second; curveJump scaled by height lifts the player
        // above the straight path.
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            var posBuffer = Vector3.Lerp(fromPos, toPos, i);
            posBuffer.y += curveJump.Evaluate(i) * height;
            player.position = posBuffer;
            player.rotation = Quaternion.Slerp(fromRot, toRot, i);
            yield return 0;
        }
        // When the hop ends, the position becomes the snake or ladder target and the turn passes.
        currPlayer.currentStairPosition = currPlayer.snlTargetPosition;

        PlayerControl.RaiseTurnOver();
    }

    IEnumerator LadderAnimation()
    {
        yield return 0;
    }

    void PlayerControl_snakeAtThisPosForBoardOnly()
    {
        Debug.LogWarning("Snakes Animation....");
        // The animated character is picked by the game's turn counter, not taken from currPlayer,
        // and it is given currPlayer to work on.
        BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<BoardCharacterAnimationBase>().StartSnakeAnimation(currPlayer);
    }

    void PlayerControl_ladderAtThisPosForBoardOnly()
    {
        Debug.LogWarning("Ladder Animation.....");
        BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<BoardCharacterAnimationBase>().StartLaddernAimation(currPlayer);
    }
}
