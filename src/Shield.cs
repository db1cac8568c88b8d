/*
 * Grants the current player a shield whose length in turns comes from the player's Shield upgrade
 * level. The message is shown for powerDisplayTime before ActiveShieldForTurns is called. Then the
 * chest is hidden and, unless the chest was opened manually, the current stair is checked for
 * elements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shield : MonoBehaviour , IPower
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

    /// <summary>
    /// When the chest was not opened on the board, the camera first moves to the dice view and 0.2
    /// seconds pass before the board sequence starts.
    /// </summary>
    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    IEnumerator ExecutePowerOnBoardByDelay()
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.Shield);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.Shield, powerLevel.upgradeLevel);

        
        BoardView.instace.uiChest.ShowChest(
        GameManager.Instance.currentPlayer.playerId,
        "Shield for " + upgrade.turnCounter + " Turns",
        PowerType.Shield, GameManager.Instance.currentPlayer.name
        );
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        GameManager.Instance.currentPlayer.ActiveShieldForTurns(upgrade.turnCounter);
        BoardView.instace.uiChest.HideChest();
        if (!ChestManager.Instance.isManualOpenChest)
        {
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.Shield;
    }

    /// <summary>
    /// Builds the same text as the chest message, but takes the turn count directly instead of
    /// looking up the upgrade.
    /// </summary>
    public static string GetPowerDescOfPlayer(int turn)
    {
        return "Shield for " + turn + " Turns";
    }
}
