/*
 * Chest power that gives the current player a bonus turn, using the same camera-then-board
 * sequence as TwoDice. After the message has shown for powerDisplayTime, the player id is added to
 * twoTurnPlayList and one dice addition is queued.
 */
using UnityEngine;
using System.Collections;

public class TwoTurn : MonoBehaviour,IPower {

    #region IPower implementation
    public void Execute()
    {
        if (!ChestManager.Instance.chestOpenOnBoard)
            StartCoroutine(ExecutePowerByDelay());
        else
            StartCoroutine(ExecutePowerOnBoardByDelay());

    }

    public void Dispose()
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
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.TwoTurn);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.TwoTurn, powerLevel.upgradeLevel);

        // The message never names a turn count; only a nonzero value adds a "Dice Value + n" line.
        string msg = "Bonus turn";

        if (upgrade.value != 0)
        {
            msg = msg + "\nDice Value + " + upgrade.value;
        }

     
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, msg, PowerType.TwoTurn, GameManager.Instance.currentPlayer.name);
        
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);


        GameManager.Instance.chestPowerDataTemplate.twoTurnPlayList.Add(GameManager.Instance.currentPlayer.playerId);
        // Added once, and added even when value is 0, unlike the per-turn entries that TwoDice
        // adds only for a nonzero value.
        GameManager.Instance.chestPowerDataTemplate.playerDiceValueAddition.Add(new DiceValueAddition() { playerId = GameManager.Instance.currentPlayer.playerId, addition = upgrade.value });

        BoardView.instace.uiChest.HideChest();
        yield return new WaitForSeconds(0.2f);
		if (!ChestManager.Instance.isManualOpenChest)
        BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);

    }



	#region IPower implementation
	public PowerType GetPowerType ()
	{
		return PowerType.TwoTurn;
	}
	#endregion
}
