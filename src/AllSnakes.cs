/*
 * Runs the All Snakes power, which lands on a randomly drawn other player rather than the one
 * whose turn it is. The flow matches the other chest powers: an optional camera move and 0.2
 * second wait, then the chest panel, the display delay, applying the turn count to the chosen
 * player and hiding the panel. For an automatic chest, it then rechecks the current player's
 * square.
 */
using UnityEngine;
using System.Collections;

public class AllSnakes : MonoBehaviour,IPower {

	public void Execute(){

		if (!ChestManager.Instance.chestOpenOnBoard) { 
			StartCoroutine (ExecutePowerByDelay ()); 
		} else {
			StartCoroutine (ExecutePowerOnBoardByDelay ());
		}
	}
	public void Dispose(){

		Destroy (this);
	}

	IEnumerator ExecutePowerByDelay(){
	
		GameManager.Instance.DicePlayCameraPosition ();
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (ExecutePowerOnBoardByDelay ());
	}

	IEnumerator ExecutePowerOnBoardByDelay(){

		PowerUpgradesState powerLevel=MultiPlayerManager.Instance.GetPowerUpgradeStateLevel (GameManager.Instance.currentPlayer.playerId,PowerType.AllSnakes);
		PowerUpgrade upgrade=DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel (PowerType.AllSnakes,powerLevel.upgradeLevel);

		// Draws random indices in [0, Players.Count) until one differs from the current player's
		// id. For example, with three players and current id 1, draws of 1 are rejected and 0 or 2
		// is kept.
		int oppId = GameManager.Instance.currentPlayer.playerId;
		while (oppId == GameManager.Instance.currentPlayer.playerId) {
			oppId=SNLRandom.Range(0,GameManager.Instance.Players.Count);
		}

		PlayerControl opp=GameManager.Instance.Players[oppId].GetComponent<PlayerControl> ();
		BoardView.instace.uiChest.ShowChest (opp.playerId, "All Snakes for " +
		upgrade.turnCounter + " Turns", PowerType.AllSnakes, opp.name);

		yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
		opp.SetAllSnakeForTurns(upgrade.turnCounter);
		BoardView.instace.uiChest.HideChest ();

		if (!ChestManager.Instance.isManualOpenChest) {
			BoardView.instace.CheckForElementsOnStep (GameManager.Instance.currentPlayer.currentStairPosition,true,true);
		}
		
	}
	public PowerType GetPowerType(){
		return PowerType.AllSnakes;
	}

	public static string GetPowerDesc(int turn){

		return "All Snakes for " + turn + " Turns";
	}
}
