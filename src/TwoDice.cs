/*
 * Chest power that lets the current player roll two dice for a number of turns set by their
 * upgrade level. When the chest is not open on the board, Execute first moves the camera to the
 * dice view and waits 0.2 s. Both paths then show the message, wait powerDisplayTime, apply the
 * effect, hide the viewer and, unless the chest was opened manually, re-check the player's current
 * step.
 */
using UnityEngine;
using System.Collections;

public class TwoDice : MonoBehaviour,IPower  {

	#region IPower memebers

	public void Execute ()
	{
		if(!ChestManager.Instance.chestOpenOnBoard)
			StartCoroutine(ExecutePowerByDelay());
		else
			StartCoroutine(ExecutePowerOnBoardByDelay());

	}

	public void Dispose ()
	{
		// Destroys only this component, not its GameObject.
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
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.TwoDice);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.TwoDice, powerLevel.upgradeLevel);

        // For example, turnCounter 3 and value 2 give "Play with two dice for 3 turn" with a
        // second line "Dice Value + 2".
        string msg = "Play with two dice for " + upgrade.turnCounter + " turn";

        if (upgrade.value != 0)
        {
            msg = msg + "\nDice Value + " + upgrade.value;
        }



        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, msg, PowerType.TwoDice,GameManager.Instance.currentPlayer.name);
       
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);

        GameManager.Instance.currentPlayer.SetTwoDiceForTurn(upgrade.turnCounter);
        if (upgrade.value != 0)
        {
            // Queues one entry per turn of the effect, so a 3-turn upgrade with value 2 adds three
            // separate +2 entries for this player.
            for (int i = 0; i < upgrade.turnCounter; i++)
            {
                GameManager.Instance.chestPowerDataTemplate.playerDiceValueAddition.Add(new DiceValueAddition() { playerId = GameManager.Instance.currentPlayer.playerId, addition= upgrade.value});
            }
        }

        yield return new WaitForSeconds(0.2f);
        BoardView.instace.uiChest.HideChest();
		if (!ChestManager.Instance.isManualOpenChest)
        BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
    }


	#region IPower implementation

	public PowerType GetPowerType ()
	{
		return PowerType.TwoDice;
	}

	#endregion

    /// <summary>
    /// Uses remainingTurn in place of turnCounter, but still reads the bonus from the player's
    /// current upgrade level.
    /// </summary>
    public static string GetPowerDescForPlayer(int playerId,int remainingTurn)
    {
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(playerId, PowerType.TwoDice);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.TwoDice, powerLevel.upgradeLevel);

        string msg = "Play with two dice for " + remainingTurn + " turn";

        if (upgrade.value != 0)
        {
            msg = msg + "\nDice Value + " + upgrade.value;
        }
        return msg;
    }
}
