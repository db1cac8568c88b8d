/*
 * Picks a random opponent of the current player and rolls how far that opponent will be pushed
 * back, using the current player's JumpBackward upgrade range. It shows the result on the chest
 * panel. The opponent is not moved here: the target stair is queued as a JumpBackPowerInfo in the
 * shared chest power data. Execute either runs the on-board path at once when the chest is opened
 * on the board, or first moves the camera to the dice view and waits 0.2 s. Unless the chest was
 * opened manually, the turn then ends or the dice are readied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JumpBackChest : MonoBehaviour, IPower {
	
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
			
		int oppId = GameManager.Instance.currentPlayer.playerId;
		// Re-draws until the id differs from the current player's. The drawn number is also used
		// directly as an index into Players, so player ids and list positions are treated as the
		// same thing.
		while(oppId == GameManager.Instance.currentPlayer.playerId ){
			oppId = SNLRandom.Range(0, GameManager.Instance.Players.Count );
		}
		
		PlayerControl opponent = GameManager.Instance.Players[ oppId].GetComponent<PlayerControl>();
		
		int from = opponent.currentStairPosition;
		
		PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel( GameManager.Instance.currentPlayer.playerId, PowerType.JumpBackward ); 
		PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel( PowerType.JumpBackward, powerLevel.upgradeLevel );
		
		// The opponent's stair minus a draw from SNLRandom.Range(upgrade.value, upgrade.extraValue
		// + 1). For example, stair 30 with a draw of 4 gives 26.
		int randomNo = from - SNLRandom.Range(upgrade.value, upgrade.extraValue+1);
		
		// Keeps the stair within 1..50, because JumpBackward indexes wayPoints[target - 1]. The
		// panel text uses this clamped value, so from stair 3 with a draw of 5 the target becomes
		// 1 and the panel shows "Jump - 2".
		randomNo = Mathf.Clamp( randomNo, 1, 50);
		
		BoardView.instace.uiChest.ShowChest( opponent.playerId, "Jump - "+Mathf.Abs(randomNo-from), PowerType.JumpBackward, opponent.name );
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		// Stored under the opponent's id. JumpBackward later finds the entry whose playerId equals
		// GameManager.turnCounter.
		GameManager.Instance.chestPowerDataTemplate.jumpBackList.Add( new JumpBackPowerInfo( oppId, randomNo ) );
		
		BoardView.instace.uiChest.HideChest();
		
		// With a manual opening, turn flow is left to whatever opened the chest.
		if( !ChestManager.Instance.isManualOpenChest ){
			if( !BoardView.instace.wannaThrowDiceAfterExecution ){
				PlayerControl.RaiseTurnOver();
			}else{
				DiceSwipeControl.Instance.SetDiceForThrow();
			}
		}
		
	}

	public PowerType GetPowerType(){
		
		return PowerType.JumpBackward;
	}
	
	
}


/// <summary>
/// A pending jump-back. playerId is the chosen opponent and targetStair is the clamped stair
/// (1..50) it will land on.
/// </summary>
[System.Serializable]
public class JumpBackPowerInfo{
	
	public int playerId;
	public int targetStair;
	
	public JumpBackPowerInfo( int player, int target ){
		
		playerId = player;
		targetStair = target;
		
	}
}
