/*
 * Moves the current player forward one row. After showing the message for powerDisplayTime, it
 * computes the mirrored stair in the row above from currentStairPosition and hands the move to
 * BoardView.ExchangeRaw with the positive upgrade value. When no move is possible it checks the
 * current stair for elements instead, unless the chest was opened manually.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RowPlus : MonoBehaviour, IPower 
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
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.RowPlus);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.RowPlus, powerLevel.upgradeLevel);
        string msg = "Move To Next Row";
        if (upgrade.value != 0)
        {
            msg += " + "+ upgrade.value;
        }
       

        BoardView.instace.uiChest.ShowChest(
            GameManager.Instance.currentPlayer.playerId,
            msg,
            PowerType.RowPlus, GameManager.Instance.currentPlayer.name
            );

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);

        int fromStair = GameManager.Instance.currentPlayer.currentStairPosition;
        int toStair = fromStair;

        // Rows are 10 stairs long on a 100-stair board and 7 stairs long otherwise.
        int multiplier = 7;
        if (GlobalProperties.totalGameplayStair == 100)
        {
            multiplier = 10;
        }

        // Finds the first row end i*multiplier at or above fromStair and mirrors into the next
        // row. fromStair 57 with multiplier 10 gives i=6, diff 3 and toStair 3+61=64.
        for (int i = 1; i < GlobalProperties.totalGameplayStair; i++)
        {
            if (fromStair <= (i * multiplier))
            {
                int diff = (i * multiplier) - fromStair;
                toStair = diff + ((i * multiplier) + 1);
                break;
            }
        }

        // A target past the last stair cancels the move; for example, 95 on a 100-stair board
        // would give 106.
        if (toStair > GlobalProperties.totalGameplayStair)
        {
            toStair = fromStair;
        }
        BoardView.instace.uiChest.HideChest();
        GameManager.Instance.DicePlayCameraPosition();

        yield return new WaitForSeconds(1);
        
        if (fromStair != toStair)
        {
            BoardView.instace.ExchangeRaw(fromStair, toStair, upgrade.value);
        }
        else
        {
            if (!ChestManager.Instance.isManualOpenChest)
            {
                BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
            }
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.RowPlus;
    }
}
