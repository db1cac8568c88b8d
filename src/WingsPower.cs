/*
 * Chest power that gives the current player wings for a number of turns with doubled dice, using
 * the same camera-then-board sequence as the other chest powers. After the message has shown for
 * powerDisplayTime, the player's wings power is activated and per-turn additions are queued if the
 * upgrade has a value. The board then shows the wings before the step check.
 */
using UnityEngine;
using System.Collections;

public class WingsPower : MonoBehaviour,IPower {

	#region IPower implementation

	public void Execute ()
	{
		if(!ChestManager.Instance.chestOpenOnBoard)
			StartCoroutine(ExecutePowerByDelay());
		else
			StartCoroutine(ExecutePowerOnBoardByDelay());

	}

	public void Dispose ()
	{
		Destroy(this);
	}

	#endregion
    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }


    IEnumerator ExecutePowerOnBoardByDelay()
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.WingsPower);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.WingsPower, powerLevel.upgradeLevel);

        // For example, turnCounter 2 and value 3 give "Wings for 2 Turns" with a second line "Dice
        // Value X 2 + 3".
        string msg = "Wings for "+upgrade.turnCounter+" Turns\nDice Value X 2";

        if (upgrade.value != 0)
        {
            msg = msg + " + " +upgrade.value;
        }



        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, msg, PowerType.WingsPower, GameManager.Instance.currentPlayer.name);

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        GameManager.Instance.currentPlayer.ActivateWingsPower(upgrade.turnCounter);
        if (upgrade.value != 0)
        {
            // Queues one +value entry per wing turn, so turnCounter 2 adds two entries.
            for (int i = 0; i < upgrade.turnCounter; i++)
            {
                GameManager.Instance.chestPowerDataTemplate.playerDiceValueAddition.Add(new DiceValueAddition() { playerId = GameManager.Instance.currentPlayer.playerId, addition = upgrade.value });
            }
        }
        BoardView.instace.uiChest.HideChest();
        // The waits separate hiding the viewer, the wings on the board and the step check, so the
        // check starts about 1.6 s after hiding.
        yield return new WaitForSeconds(0.4f);
        BoardView.instace.ActivateWings(GameManager.Instance.currentPlayer.playerId);
        yield return new WaitForSeconds(1.2f);
        if (!ChestManager.Instance.isManualOpenChest)
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
    }


	#region IPower implementation

	public PowerType GetPowerType ()
	{
		return PowerType.WingsPower;
	}

    #endregion


    /// <summary>
    /// Builds the same message as the on-board path, but with the given turn count; the bonus value
    /// comes from the player's current upgrade level.
    /// </summary>
    public static string GetPowerDescOfPlayer(int playerId,int turn)
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerId, PowerType.WingsPower);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.WingsPower, powerLevel.upgradeLevel);

        string msg = "Wings for " + turn + " Turns\nDice Value X 2";

        if (upgrade.value != 0)
        {
            msg = msg + " + " + upgrade.value;
        }
        return msg;
    }
}
