/*
 * Chest power that makes another player skip a turn and, with an upgraded value, queues a
 * subtraction from that player's dice. When the chest is not open on the board, Execute goes
 * through the camera move and then the automatic path. When it is open but not opened manually,
 * Execute goes straight to the automatic path. A manual open runs a separate path that ends the
 * current turn.
 */
using UnityEngine;
using System.Collections;

public class Zzzzz : MonoBehaviour,IPower {

    #region IPower implementation
    public void Execute()
    {
        if (!ChestManager.Instance.chestOpenOnBoard)
            StartCoroutine(ExecutePowerByDelay());
        else if (!ChestManager.Instance.isManualOpenChest)
            StartCoroutine(ExecutePowerOnBoardByDelay());
        else
            StartCoroutine(ExecutePowerOnBoardByDelayManual());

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
        PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.Zzzzz);
        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.Zzzzz, powerLevel.upgradeLevel);

        // Starting from the current player's id makes the loop run at least once, redrawing until
        // it gets a different value; oppId serves both as a player id and as an index into
        // Players.
        int oppId = GameManager.Instance.currentPlayer.playerId;

        while (oppId == GameManager.Instance.currentPlayer.playerId)
        {
            oppId = SNLRandom.Range(0, GameManager.Instance.Players.Count);
        }

        DiceSwipeControl.Instance.isDiceThrowable = false;
        string msg = "Skip Turn";

        if (upgrade.value != 0)
        {
            msg = msg + "\nMove - " + upgrade.value;
        }


      


        // The announcement shows the chosen opponent's id and name, not the current player's.
        BoardView.instace.uiChest.ShowChest(oppId, msg, PowerType.Zzzzz, GameManager.Instance.Players[oppId].GetComponent<PlayerControl>().name);


        // The skip and the subtraction are recorded before the display wait, whereas the other
        // powers apply their effects after it; the subtraction is added even when value is 0.
        GameManager.Instance.SkipTurnForCurrentPlayer(1, oppId);
        GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor.Add(new DiceValueSubtractor() { playerId = oppId, subtract = upgrade.value });
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        BoardView.instace.uiChest.HideChest();

		if (!ChestManager.Instance.isManualOpenChest)
        BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
    }

    /// <summary>
    /// Shows "Next Turn - Skip" for the current player with an empty name, then ends the turn. In
    /// multiplayer it first sends a dice count of 0 with Vector3.zero and resets the local dice
    /// values before raising turn over.
    /// </summary>
    IEnumerator ExecutePowerOnBoardByDelayManual()
    {
        DiceSwipeControl.Instance.isDiceThrowable = false;
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Next Turn - Skip", PowerType.Zzzzz,string.Empty);

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        BoardView.instace.uiChest.HideChest();
        if (GlobalProperties.isMultiplayer)
        {
           
            MultiPlayerManager.Instance.SendDiceCount(0, Vector3.zero);
            DiceSwipeControl.Instance.ResetDiceValues();
            DiceSwipeControl.Instance.isDiceThrowable = false;
            PlayerControl.RaiseTurnOver();
        }
        else
        {
            PlayerControl.RaiseTurnOver();
        }

    }

	#region IPower implementation
	public PowerType GetPowerType ()
	{
		return PowerType.Zzzzz;
	}
#endregion


}
