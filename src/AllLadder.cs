/*
 * Runs the All Ladders power for the current player. Unless a chest is already open on the board,
 * it first moves the camera to the dice view and waits 0.2 seconds. It then shows the chest panel
 * with the upgrade's turn count, waits the display time, applies that count to the player and
 * hides the panel. For a chest not opened by hand, it then rechecks the player's current stair
 * square.
 */
using UnityEngine;
using System.Collections;

public class AllLadder : MonoBehaviour,IPower {

	public void Execute(){

		if (!ChestManager.Instance.chestOpenOnBoard) { 
			StartCoroutine (ExecutePowerByDelay ()); 
		} else {
			StartCoroutine (ExecutePowerOnBoardByDelay ());
		}
	}
	public void Dispose(){

		// Destroy(this) removes only this power component, not the GameObject it sits on.
		Destroy (this);
	}

	IEnumerator ExecutePowerByDelay(){

		GameManager.Instance.DicePlayCameraPosition ();
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (ExecutePowerOnBoardByDelay ());
	}

	IEnumerator ExecutePowerOnBoardByDelay(){

		// The player's upgrade level picks which PowerUpgrade row supplies turnCounter.
		PowerUpgradesState powerLevel=MultiPlayerManager.Instance.GetPowerUpgradeStateLevel (GameManager.Instance.currentPlayer.playerId,PowerType.AllLadders);

		PowerUpgrade upgrade=DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel (PowerType.AllLadders,powerLevel.upgradeLevel);
		BoardView.instace.uiChest.ShowChest (GameManager.Instance.currentPlayer.playerId, "All Ladders for " +
		upgrade.turnCounter + " Turns", PowerType.AllLadders, GameManager.Instance.currentPlayer.name);

		yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
		GameManager.Instance.currentPlayer.SetAllLadderForTurn(upgrade.turnCounter);

		BoardView.instace.uiChest.HideChest ();

		if (!ChestManager.Instance.isManualOpenChest) {
			BoardView.instace.CheckForElementsOnStep (GameManager.Instance.currentPlayer.currentStairPosition,true,true);
		}

	}
	public PowerType GetPowerType(){
		return PowerType.AllLadders;
	}

	/// <summary>
	/// Builds the same caption ShowChest receives; for example, 3 gives "All Ladders for 3 Turns".
	/// </summary>
	public static string GetPowerDesc(int turn){

		return "All Ladders for " + turn + " Turns";
	}

}
