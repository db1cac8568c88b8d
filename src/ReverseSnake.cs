/*
 * Runs the reverse-snake power for the current player. Execute goes straight to the board sequence
 * when ChestManager.chestOpenOnBoard is set; otherwise it first moves the camera to the dice view
 * and waits 0.2 seconds. The board sequence shows the chest message, activates the effect, then
 * looks for a snake tail on the player's stair to choose between opening a follow-up chest and
 * ending the turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReverseSnake : MonoBehaviour, IPower
{
    public void Execute()
    {
        if (!ChestManager.Instance.chestOpenOnBoard)
        {
            StartCoroutine(ExecutePowerByDelay());
        }
        else
        {
            StartCoroutine(ExecutePowerOnBoardByDelay());
        }
    }

    public void Dispose()
    {
        Destroy(this);
    }

    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    IEnumerator ExecutePowerOnBoardByDelay()
    {
        BoardView.instace.uiChest.ShowChest(
                GameManager.Instance.currentPlayer.playerId,
                "Reverse snake for 3 Turns",
                PowerType.ReverseSnake, string.Empty
            );

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);

        GameManager.Instance.currentPlayer.ActivateReverseSnake();
        BoardView.instace.uiChest.HideChest();

        int snakeTail = SandLGenration.Instance.CheckForSnakeTailPostion(GameManager.Instance.currentPlayer.currentStairPosition);
        // A result of 0 means there is no snake tail on this stair. A tail stair is stored as
        // snlTargetPosition, which ReverseSnakePowerBehaviour reads as its jump target.
        if (snakeTail != 0)
        {
            DiceSwipeControl.Instance.isDiceThrowable = false;
            GameManager.Instance.currentPlayer.snlTargetPosition = snakeTail;

            yield return new WaitForSeconds(0.5f);
            ChestManager.Instance.OpenChestWithReverseSnake();
        }
        else
        {
            // Without a tail the turn ends here, unless the chest was opened manually.
            if (!ChestManager.Instance.isManualOpenChest)
                PlayerControl.RaiseTurnOver();
        }
    }


    public PowerType GetPowerType()
    {
        return PowerType.ReverseSnake;
    }
}
