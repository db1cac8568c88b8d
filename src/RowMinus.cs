/*
 * Moves the current player back one row while spending a stored Row Minus power. The board
 * sequence looks up the player's upgrade and removes one entry for the player from
 * chestPowerDataTemplate.rowMinusList. It then computes the mirrored stair in the row below and
 * hands the move to BoardView.ExchangeRaw with the negated upgrade value.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RowMinus : MonoBehaviour,IPower 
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
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.RowMinus);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.RowMinus, powerLevel.upgradeLevel);

        // List.Remove drops only one occurrence, so the power icon stays while the player still
        // holds another Row Minus entry.
        GameManager.Instance.chestPowerDataTemplate.rowMinusList.Remove(GameManager.Instance.currentPlayer.playerId);
        if (!GameManager.Instance.chestPowerDataTemplate.rowMinusList.Contains(GameManager.Instance.currentPlayer.playerId))
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(GameManager.Instance.currentPlayer.playerId, PowerType.RowMinus);
        }
        yield return new WaitForSeconds(0.5f);

        int fromStair = GameManager.Instance.currentPlayer.currentStairPosition;
        int toStair = fromStair;

        int multiplier = 7;
        if (GlobalProperties.totalGameplayStair == 100)
        {
            multiplier = 10;
        }

        // Scans downward for the highest row boundary i*multiplier below fromStair and mirrors
        // across it. With 100 stairs (multiplier 10) and fromStair 57, i=5 gives diff 7 and
        // toStair 51-7=44. A stair in the first row matches no i and stays put.
        for (int i = (GlobalProperties.totalGameplayStair - 1); i > 0; i--)
        {
            if (fromStair > (i * multiplier))
            {
                int diff = fromStair - (i * multiplier);
                toStair = ((i * multiplier) + 1) - diff;
                break;
            }
        }

        if (toStair < 1)
        {
            toStair = fromStair;
        }
        GameManager.Instance.DicePlayCameraPosition();

        yield return new WaitForSeconds(1);
        if (fromStair != toStair)
        {
            BoardView.instace.wannaThrowDiceAfterExecution = true;
            BoardView.instace.ExchangeRaw(fromStair, toStair, -upgrade.value);
        }
        else
        {
            // When there is no move, the dice is readied unless the chest was opened manually.
            if(!ChestManager.Instance.isManualOpenChest)
                DiceSwipeControl.Instance.SetDiceForThrow();
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.RowMinus;
    }
}
