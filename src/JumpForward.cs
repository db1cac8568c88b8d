/*
 * Moves the current player forward by a random number of stairs taken from their JumpForward
 * upgrade range. The distance is shown on the chest panel, then the player's board piece is
 * animated in an arc to the waypoint of the new stair. The arc uses BoardView's jumpPositionCurve
 * and jumpCurve with Climbing and DisMount triggers. After landing, the stair is committed with
 * SetPosition and control passes to CheckForElementsOnStep. Execute either runs the on-board path
 * directly or first switches to the dice camera for 0.2 s. CinematicMovement is a separate camera
 * fly-through that moves a helper transform along DarkSpellTemplate curves and teleports the
 * current player halfway through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JumpForward : MonoBehaviour, IPower {
	#region Variables
	/// <summary>
	/// Seconds between the Climbing trigger and the start of the arc.
	/// </summary>
	float waitBeforeJumpTime = 0.75f;
	/// <summary>
	/// Arc progress (0..1) at which DisMount fires.
	/// </summary>
	float timeToLand = 0.8f;
	
	/// <summary>
	/// Cleared before each arc so DisMount fires only once per jump.
	/// </summary>
	bool isLand = false;
	
	/// <summary>
	/// Created by Execute and destroyed by Dispose; Dispose relies on Execute having run.
	/// </summary>
	Transform cameraViewVector;
	int targetStair;
	
	int currentStair;
	Transform fromVector;
	Transform toVector;
	GameObject setupObject;
	/// <summary>
	/// Ensures the mid-flight teleport happens once.
	/// </summary>
	bool isJumped = false;
	
	Vector3 from, to;
	
	Animator characterAnimator;
	
	public DarkSpellTemplate template{
		get{ return ChestManager.Instance.directJumpTemplate; }
	}
	
	/// <summary>
	/// Places the current player at toVector, facing the opposite way on the y axis.
	/// </summary>
	void TeleportPlayerToTarget(){
		
		GameManager.Instance.currentPlayer.gameObject.SetActive(false);
		GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up * 180;
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);
	}
	
	void DoPostTeleportStuff(){
		
		
	}
	
	void SetCameraState(){
		CameraScenematic.instance.walkCycleVector.position = cameraViewVector.position;
		CameraScenematic.instance.walkCycleVector.rotation = cameraViewVector.rotation;
	}
	
	
	#endregion
	public void Execute(){
		cameraViewVector = new GameObject("DarkSpellCameraHelper").transform;
		if( !ChestManager.Instance.chestOpenOnBoard ){
			StartCoroutine( ExecutePowerByDelay() );
		}else{
			StartCoroutine( ExecutePowerOnBoardByDelay() );
		}
	}
	
	public void Dispose(){
		
		Destroy( cameraViewVector.gameObject);
		Destroy(this);
	}
	
	IEnumerator ExecutePowerByDelay(){
		
		GameManager.Instance.DicePlayCameraPosition();
		yield return new WaitForSeconds(0.2f);
		StartCoroutine( ExecutePowerOnBoardByDelay() );
		
	}
	
	IEnumerator ExecutePowerOnBoardByDelay(){
		
		//Upgrade Data for Current (FORWARDS) Jump Power
		PowerUpgradesState powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel( GameManager.Instance.currentPlayer.playerId, PowerType.JumpForward ); 
		PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel( PowerType.JumpForward, powerLevel.upgradeLevel );
		
		// The jump length is a draw between the upgrade's value and extraValue + 1 bounds.
		int rnd = SNLRandom.Range(upgrade.value, upgrade.extraValue+1);
		
		// Stairs are 1-based.
		int randomNo = GameManager.Instance.currentPlayer.currentStairPosition +rnd;
		
		//if wanna Jump when 50 stair climbed
		if(randomNo > 50)
			rnd = 50 - GameManager.Instance.currentPlayer.currentStairPosition;
			
		randomNo = Mathf.Clamp( randomNo, 1, 50); //upper limit of jump
		
		// Blocks dice throws while the jump plays out.
		DiceSwipeControl.Instance.isDiceThrowable = false;
		
		
		
		BoardView.instace.uiChest.ShowChest( GameManager.Instance.currentPlayer.playerId,"Jump + "+rnd , PowerType.JumpForward, GameManager.Instance.currentPlayer.name );
		
		// from and to are captured before the display wait and used unchanged by JumpOnBoard.
		from = BoardView.instace.players[GameManager.Instance.turnCounter].transform.position;
		to = BoardView.instace.wayPoints[randomNo-1].position;
		
		//ANIMATION
		characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<UICharacterConfig>().animator;
		
		yield return new WaitForSeconds( GlobalProperties.powerDisplayTime );
		
		
		BoardView.instace.uiChest.HideChest();
		yield return new WaitForSeconds(1f);
		// The jump is started as a new coroutine, so this one finishes without waiting for it.
		StartCoroutine( JumpOnBoard(1.5f, randomNo) );
		
	}
	
	IEnumerator JumpOnBoard( float time, int jumpTo){
		
		
		//for players facing direction
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation( to - from );
		// Drops pitch and roll so the piece faces the target while staying level.
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles = new Vector3( 0, BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles.y, 0 );
		
		//player current position
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = from;
	
		float i = 0;
		// With time 1.5 the rate is about 0.667 per second, so i reaches 1 after roughly 1.5 s.
		float rate = 1/time;
		
		//ANIMATION
		characterAnimator.SetTrigger("Climbing");
		
		yield return new WaitForSeconds(waitBeforeJumpTime); //delay before starting lerp
		isLand = false;
		
		while( i < 1 ){
			
			i+= Time.deltaTime * rate;
			
			BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp( from, to,  BoardView.instace.jumpPositionCurve.Evaluate(i) );
			// Adds up to 2.2 units of height shaped by jumpCurve.
			BoardView.instace.players[GameManager.Instance.turnCounter].transform.position += Vector3.up * 2.2f * BoardView.instace.jumpCurve.Evaluate(i);
			
			//ANIMATION
			if(!isLand && i >= timeToLand)
			{
				isLand = true;
				characterAnimator.SetTrigger("DisMount"); //start diminute animation
			}
			
			
			yield return null;
			
			
			
		}
		
		// Commits the landing stair after the visual arc.
		GameManager.Instance.currentPlayer.SetPosition(jumpTo,0.5f);
		yield return new WaitForSeconds(2f);
	
		
		
		//				CHECKS if movement is controlled by player's dice or `ChestOpenOnBoard` Casting option
		if (!ChestManager.Instance.isManualOpenChest)
						BoardView.instace.CheckForElementsOnStep (jumpTo, false,true);
		else
				BoardView.instace.CheckForElementsOnStep (jumpTo, false, false);
	}
	
	IEnumerator TeleportStartup(){
		
		
		 // Waits for the whole fly-through before DoPostTeleportStuff.
		 yield return StartCoroutine( CinematicMovement() );
		
		 DoPostTeleportStuff();
	
	}
	
	IEnumerator CinematicMovement(){
		
		
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		
		// One frame passes after setting cameraMode to None before the camera is driven here.
		yield return 0;
		
		Transform camera = CameraScenematic.instance.thisTransform;
		
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation( ( camera.position - cameraViewVector.position ).normalized );
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;
		
		
		
		// The helper's target is on the world's vertical axis at the destination's height.
		Vector3 targetPos = new Vector3( 0, toVector.position.y, 0);
		
		Quaternion targetRot = Quaternion.LookRotation((  (toVector.position + Vector3.up*6) - targetPos ).normalized );
		
		float initialDepth = Vector3.Distance( cameraViewVector.position, camera.position );
		
		// The distance divided by 5, clamped to 0.5..1 s. Four stairs gives 0.8 s.
		float animationTime = Mathf.Clamp( Mathf.Abs( currentStair - targetStair ) / 5f, .5f, 1f );
		// Depth scales with duration, bounded below by the starting depth and above by
		// template.maxDistance.
		float maxDepth = Mathf.Clamp( animationTime * ( template.maxDistance / 2 ), initialDepth, template.maxDistance );
		
		float rate = 1 / animationTime;
		float i = 0; 
		
		Quaternion initCameraRotation = camera.rotation;
		Vector3 initCameraPos = camera.position;
		
		while( i < 1 ){
			
			i += rate * Time.deltaTime;
			
			// Teleports once progress passes the halfway point.
			if( i >= .5f && !isJumped ){
				
					isJumped = true;
					TeleportPlayerToTarget();
				
					
			}
			
			cameraViewVector.position = Vector3.Lerp( initPos, targetPos, template.positionCurve.Evaluate(i) );
			cameraViewVector.rotation = Quaternion.Slerp( initRot, targetRot, template.rotationCurve.Evaluate(i) );
			
			
			// The camera moves toward a point ahead of the helper. That distance grows along
			// depthCurve, while cameraPositionCurve controls how far the camera blends.
			camera.position = Vector3.Lerp( initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp( initialDepth, maxDepth, template.depthCurve.Evaluate(i) )), template.cameraPositionCurve.Evaluate(i) );
			
			// Camera height is held within 12..150.
			camera.position = new Vector3( camera.position.x, Mathf.Clamp( camera.position.y, 12, 150f), camera.position.z);
			camera.rotation = Quaternion.Lerp( initCameraRotation, Quaternion.LookRotation( (GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i) );
			
			
			yield return 0;
		}
		
		// Re-applies the pose with the last value of i after the loop.
		cameraViewVector.position = Vector3.Lerp( initPos, targetPos, template.positionCurve.Evaluate(i) );
		cameraViewVector.rotation = Quaternion.Slerp( initRot, targetRot, template.rotationCurve.Evaluate(i) );
		
		camera.position = Vector3.Lerp( initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp( initialDepth, maxDepth, template.depthCurve.Evaluate(i) )), template.cameraPositionCurve.Evaluate(i) );
		camera.position = new Vector3( camera.position.x, Mathf.Clamp( camera.position.y, 12, 150f), camera.position.z);
		camera.rotation = Quaternion.Lerp( initCameraRotation, Quaternion.LookRotation( (GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i) );
		
	}
	
	public PowerType GetPowerType(){
		return PowerType.JumpForward;
	}
	
	
}
