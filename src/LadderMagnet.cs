/*
 * Gives the current player a ladder magnet for a number of turns taken from their LadderMagnet
 * upgrade. The count is shown on the chest panel; after the display time,
 * ActivateLadderMagnetForTurns is called and the panel is hidden. Execute runs the on-board path
 * at once when chestOpenOnBoard is set, otherwise it first switches to the dice camera and waits
 * 0.2 s. Unless the chest was opened manually, the current stair is then checked for board
 * elements.
 */
using UnityEngine;
using System.Collections;

public class LadderMagnet : MonoBehaviour, IPower {
	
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
		
		
		PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel( GameManager.Instance.currentPlayer.playerId, PowerType.LadderMagnet ); 
		// turnCounter on the upgrade is the number of turns, not the game's turn index.
		PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel( PowerType.LadderMagnet, powerLevel.upgradeLevel );
		
		BoardView.instace.uiChest.ShowChest( GameManager.Instance.currentPlayer.playerId, "Ladder Magnet for "+upgrade.turnCounter+" Turns", PowerType.LadderMagnet, GameManager.Instance.currentPlayer.name );
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		// Activated only after the display wait, so the panel shows before the effect applies.
		GameManager.Instance.currentPlayer.ActivateLadderMagnetForTurns( upgrade.turnCounter );
		
		BoardView.instace.uiChest.HideChest();
		
		// A manual opening skips the stair check and leaves turn flow to the opener.
		if( !ChestManager.Instance.isManualOpenChest ){
			BoardView.instace.CheckForElementsOnStep( GameManager.Instance.currentPlayer.currentStairPosition, true, true );
		}
		
	}
	
	
	
	
	public PowerType GetPowerType(){
		return PowerType.LadderMagnet;
	}
	
	/// <summary>
	/// Builds the same text as the panel message, so the two strings match only while both formats
	/// are kept alike.
	/// </summary>
	public static string GetPowerDescOfPlayer( int turn ){
		return "Ladder Magnet for "+turn+" Turns";
	}
	
	
}
