/*
 * Chest power that shows a Crazy 6 panel for the current player and then grants Crazy 6 for a
 * number of turns. The turn count is taken from the player's Crazy6 upgrade level.
 */
using UnityEngine;
using System.Collections;

public class Crazy6 : MonoBehaviour, IPower
{
    public void Execute()
    {
        // Off-board openings first call DicePlayCameraPosition and wait 0.2 s, then run the same
        // board sequence.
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

        // The turn count is the turnCounter of the upgrade data for the player's Crazy6 level. The
        // power is activated only after the display time, just before the panel hides.
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.Crazy6);

        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.Crazy6, powerLevel.upgradeLevel);
        string msg = "Crazy 6 for " + upgrade.turnCounter + " Turns";
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, msg, PowerType.Crazy6, GameManager.Instance.currentPlayer.name);
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        GameManager.Instance.currentPlayer.ActivateCrazy6Power(upgrade.turnCounter);
        BoardView.instace.uiChest.HideChest();
        yield return new WaitForSeconds(0.2f);
        // Manual openings skip the step check at the player's current stair.
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.Crazy6;
    }
    
    public static string GetPowerDescOfPlayer(int playerId, int remainingTurn)
    {
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerId, PowerType.Crazy6);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.Crazy6, powerLevel.upgradeLevel);
        // The text uses remainingTurn rather than the upgrade's turnCounter, so the caller chooses
        // the number shown.
        string msg = "Crazy 6 for " + remainingTurn + " Turns";
        return msg;
    }

}
