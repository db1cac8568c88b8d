/*
 * Grants Avoid Next Ladder to the current player. After the same optional camera move and delay as
 * the other powers, it shows the chest panel, waits the display time, adds the player's id to the
 * shared avoidNextLadderList and hides the panel.
 */
using UnityEngine;
using System.Collections;

public class AvoidNextLadder : MonoBehaviour,IPower {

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

		BoardView.instace.uiChest.ShowChest (GameManager.Instance.currentPlayer.playerId, "Avoid Next Ladder", PowerType.AvoidNextLadder,string.Empty);
		yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
		GameManager.Instance.chestPowerDataTemplate.avoidNextLadderList.Add(GameManager.Instance.currentPlayer.playerId);
		BoardView.instace.uiChest.HideChest ();

		// An automatically opened chest ends the turn here rather than rechecking the stair
		// square.
		if (!ChestManager.Instance.isManualOpenChest) {
			PlayerControl.RaiseTurnOver ();
		}
	}
	public PowerType GetPowerType(){
		return PowerType.AvoidNextLadder;
	}
}
