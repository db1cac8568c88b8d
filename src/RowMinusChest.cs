/*
 * Gives a randomly chosen opponent of the current player a Row Minus power to use later. It picks
 * an opponent id and builds the message from that opponent's upgrade level, then shows it for
 * powerDisplayTime. It appends the id to chestPowerDataTemplate.rowMinusList, the list from which
 * RowMinus later removes one entry, and then ends the turn or readies the dice.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RowMinusChest : MonoBehaviour , IPower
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
        int oppId = GameManager.Instance.currentPlayer.playerId;

        // Redraws until the id differs from the current player's. The id is then used as an index
        // into GameManager.Players.
        while (oppId== GameManager.Instance.currentPlayer.playerId)
        {
            oppId = SNLRandom.Range(0, GameManager.Instance.Players.Count);
        }

        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(oppId, PowerType.RowMinus);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.RowMinus, powerLevel.upgradeLevel);

        PlayerControl opp = GameManager.Instance.Players[oppId].GetComponent<PlayerControl>();

        string msg = "Move To Previous Row";
        // A zero upgrade value leaves the bare message; for example, value 2 gives "Move To
        // Previous Row - 2".
        if (upgrade.value != 0)
        {
            msg += " - " + upgrade.value;
        }

        BoardView.instace.uiChest.ShowChest(
               opp.playerId,
               msg,
               PowerType.RowMinus, opp.name
                );

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);

        GameManager.Instance.chestPowerDataTemplate.rowMinusList.Add(oppId);

        BoardView.instace.uiChest.HideChest();
        // After a manual open nothing further is triggered here; otherwise
        // wannaThrowDiceAfterExecution picks between ending the turn and readying the dice.
        if (!ChestManager.Instance.isManualOpenChest)
        {
            if (!BoardView.instace.wannaThrowDiceAfterExecution)
                PlayerControl.RaiseTurnOver();
            else
                DiceSwipeControl.Instance.SetDiceForThrow();
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.RowMinus;
    }

    /// <summary>
    /// Builds the same text shown in the chest message, from the given player's upgrade level.
    /// </summary>
    public static string GetPowerMessageForPlayer(int playerId)
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerId, PowerType.RowMinus);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.RowMinus, powerLevel.upgradeLevel);
        string msg = "Move To Previous Row";
        if (upgrade.value != 0)
        {
            msg += " - " + upgrade.value;
        }
        return msg;
    }
}
