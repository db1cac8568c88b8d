/*
 * Chest power that gives the current player a helicopter for a number of turns, taken from the
 * player's Helicopter upgrade level. It shows this in the chest panel and then turns on the
 * board's helicopter for that player.
 */
using UnityEngine;
using System.Collections;

public class HelicopterPower : MonoBehaviour, IPower
{
    public HelicopterPower()
    {
    }
    public void Execute()
    {

        // Off-board openings set the dice camera and wait 0.2 s before the board sequence.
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
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.Helicopter);

        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.Helicopter, powerLevel.upgradeLevel);

        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Helicopter for " + upgrade.turnCounter+" Turns", PowerType.Helicopter, GameManager.Instance.currentPlayer.name);
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        // The turn count is stored on the player before the panel hides.
        // BoardView.ActivateHelicopter runs 0.4 s later, and the step check waits a further 1.2 s.
        GameManager.Instance.currentPlayer.ActivateHelicopterForTurns(upgrade.turnCounter);
        BoardView.instace.uiChest.HideChest();
        yield return new WaitForSeconds(0.4f);
        BoardView.instace.ActivateHelicopter(GameManager.Instance.currentPlayer.playerId);
        yield return new WaitForSeconds(1.2f);
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.Helicopter;
    }

    /// <summary>
    /// Builds the same text as the chest panel for a given turn count.
    /// </summary>
    public static string GetPowerDesc(int turn)
    {
        return "Helicopter for " + turn + " Turns";
    }
}
