/*
 * Lets the current player climb ahead using the ClimbNextLadder upgrade value. It shows the amount
 * on the chest panel, hides it after the display time plus 0.5 s, and then calls
 * BoardView.ClimbNextStair. The on-board path runs directly when chestOpenOnBoard is set,
 * otherwise after a dice-camera move and a 0.2 s wait.
 */
using UnityEngine;
using System.Collections;

public class NextLadder : MonoBehaviour, IPower {
	
	public void Execute(){
		
		if( !ChestManager.Instance.chestOpenOnBoard ){
			StartCoroutine( ExecutePowerByDelay() );
		}else{
			StartCoroutine( ExecutePowerOnBoardByDelay() );
		}
	}
	
	public void Dispose(){
		Destroy( this );
	}
	
	IEnumerator ExecutePowerByDelay(){
		GameManager.Instance.DicePlayCameraPosition();
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( ExecutePowerOnBoardByDelay() );		
	}
	
	IEnumerator ExecutePowerOnBoardByDelay(){
		
		
		PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel( GameManager.Instance.currentPlayer.playerId, PowerType.ClimbNextLadder ); 
		// upgrade.value is both the number shown and the argument passed to ClimbNextStair.
		PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel( PowerType.ClimbNextLadder, powerLevel.upgradeLevel );
		
		BoardView.instace.uiChest.ShowChest( GameManager.Instance.currentPlayer.playerId, "Climb next ladder + "+upgrade.value, PowerType.ClimbNextLadder, GameManager.Instance.currentPlayer.name );
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		BoardView.instace.uiChest.HideChest();
		
		// An extra pause after the panel hides, before any movement starts.
		yield return new WaitForSeconds (0.5f);
		
		if (!ChestManager.Instance.isManualOpenChest) 
		{
			//IF WHEN PLAYER HAS NO MORE LADDERS(or there are just no ladders in the vertex of STAIRS)
			if(!BoardView.instace.ClimbNextStair(upgrade.value) && !ChestManager.Instance.isManualOpenChest)
				BoardView.instace.CheckForElementsOnStep( GameManager.Instance.currentPlayer.currentStairPosition, true, true );
		} 
		else
			BoardView.instace.ClimbNextStair(upgrade.value);
			
	}
	
	
	public PowerType GetPowerType(){
		return PowerType.ClimbNextLadder;
	}
		
	
}
