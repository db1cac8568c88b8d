/*
 * Picks a random opponent of the current player and queues a reverse play for that opponent's next
 * turn. The queued amount is the ReversePlay upgrade value plus the previous dice count. After the
 * display time, the ReversePlayPlayers entry is added to the shared chest power data,
 * BoardView.OnPlayerTurnOver is called and the panel is hidden.
 */
using UnityEngine;
using System.Collections;

public class ReversePlay : MonoBehaviour, IPower {
	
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
		
		PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel( GameManager.Instance.currentPlayer.playerId, PowerType.ReversePlay ); 
		PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel( PowerType.ReversePlay, powerLevel.upgradeLevel );
		
		int oppId = GameManager.Instance.currentPlayer.playerId;
		// Re-draws until the id differs from the current player's, and then uses it as an index
		// into Players.
		while(oppId == GameManager.Instance.currentPlayer.playerId ){
			oppId = SNLRandom.Range(0, GameManager.Instance.Players.Count );
		}
		
		// For example, upgrade value 2 and a previous dice count of 5 give 7, stored as addition.
		int sub = upgrade.value + GameManager.Instance.prevDiceCount;
		
		PlayerControl opponent = GameManager.Instance.Players[oppId].GetComponent<PlayerControl>();
		
		BoardView.instace.uiChest.ShowChest( opponent.playerId, "Next Turn - Reverse to "+opponent.name, PowerType.ReversePlay, string.Empty );
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		// Queued only after the display wait, so the panel appears before the entry exists.
		GameManager.Instance.chestPowerDataTemplate.reversePlayList.Add( new ReversePlayPlayers(){ playerId = oppId, addition = sub } );
		
		yield return new WaitForSeconds( 0.2f );
		
		// The turn-over call runs before HideChest, so the panel is still up when it starts.
		BoardView.instace.OnPlayerTurnOver();
		
		BoardView.instace.uiChest.HideChest();
		
		
		if( !ChestManager.Instance.isManualOpenChest ){
			BoardView.instace.CheckForElementsOnStep( GameManager.Instance.currentPlayer.currentStairPosition, true, true );
		}
	}
	
	public PowerType GetPowerType(){
		return PowerType.ReversePlay;
	}
	
}

/// <summary>
/// Pairs an opponent id with its queued reverse amount in reversePlayList. Unlike
/// JumpBackPowerInfo, it is not marked Serializable.
/// </summary>
public class ReversePlayPlayers{
	
	public int playerId;
	public int addition;
	
}
