/*
 * Makes the current player's next throw a direct 6. It shows the message, blocks dice throws
 * during the display time, hides the panel and calls DirectPlaySix. What follows depends on
 * multiplayer mode and on whether the chest was opened manually.
 */
using UnityEngine;
using System.Collections;

public class PlaySix : MonoBehaviour, IPower {
	
	public void Execute(){
		
		if( !ChestManager.Instance.chestOpenOnBoard ){
			StartCoroutine( ExecutePowerByDelay() );
		}else{
			StartCoroutine( ExecutePowerOnBoardByDelay() );
		}
	}
	
	public void Dispose(){
		Destroy(this);
		
	}
	
	IEnumerator ExecutePowerByDelay(){
		GameManager.Instance.DicePlayCameraPosition();
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( ExecutePowerOnBoardByDelay() );		
	}
	
	IEnumerator ExecutePowerOnBoardByDelay(){
		
		// An empty name is passed, unlike the other powers, which pass a player name.
		BoardView.instace.uiChest.ShowChest( GameManager.Instance.currentPlayer.playerId,"Next Turn - Direct 6", PowerType.PlaySix, string.Empty );
			DiceSwipeControl.Instance.isDiceThrowable = false;
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		
		BoardView.instace.uiChest.HideChest();
		
		GameManager.Instance.DirectPlaySix();
		
		// In single player with a manual opening, nothing more happens after DirectPlaySix.
		if( !ChestManager.Instance.isManualOpenChest && !GlobalProperties.isMultiplayer ){
			PlayerControl.RaiseTurnOver();
		}else if (GlobalProperties.isMultiplayer) {
			
			// A manual multiplayer opening sends a 6 to the other side, sets the local dice count
			// to 6, resets the dice and keeps throwing blocked.
			if(ChestManager.Instance.isManualOpenChest)
			{
				MultiPlayerManager.Instance.SendDiceCount( 6, Vector3.zero );
				GameManager.Instance.SetDiceCount(6);
				DiceSwipeControl.Instance.ResetDiceValues();
				DiceSwipeControl.Instance.isDiceThrowable = false;
			}
			else
			{
				// An automatic multiplayer opening records this turn index in playSixList before
				// ending the turn.
				GameManager.Instance.chestPowerDataTemplate.playSixList.Add( GameManager.Instance.turnCounter );
				PlayerControl.RaiseTurnOver();
			} 
		}
	}
	
	public PowerType GetPowerType(){
		return PowerType.PlaySix;
	}
}
