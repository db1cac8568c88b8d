/*
 * Carries out a queued jump-back for the player whose turn it is. It takes the JumpBackPowerInfo
 * whose playerId equals GameManager.turnCounter, removes it from the shared list, and animates
 * that player's board piece in an arc to the waypoint of the stored stair. BoardView's
 * jumpPositionCurve drives ground progress and jumpCurve drives height, with Climbing and DisMount
 * triggers around the arc. After landing, the stair is committed with SetPosition and control
 * passes to CheckForElementsOnStep. CinematicMovement is a separate camera fly-through that moves
 * a helper transform and the scene camera along DarkSpellTemplate curves, teleporting the current
 * player halfway through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JumpBackward : MonoBehaviour, IPower {
	#region Variables
	/// <summary>
	/// Seconds to wait after the Climbing trigger before the piece starts moving.
	/// </summary>
	float waitBeforeJumpTime = 0.75f;
	/// <summary>
	/// A fraction of arc progress (0..1), not seconds: DisMount fires once progress reaches it.
	/// </summary>
	float timeToLand = 0.8f;
	
	/// <summary>
	/// Reset at the start of each arc so DisMount fires once per jump.
	/// </summary>
	bool isLand = false;
	
	/// <summary>
	/// Helper transform created in Execute and destroyed in Dispose, so Dispose must only run after
	/// Execute.
	/// </summary>
	Transform cameraViewVector;
	int targetStair;
	
	int currentStair;
	Transform fromVector;
	Transform toVector;
	GameObject setupObject;
	/// <summary>
	/// Guards the halfway teleport in CinematicMovement so it happens once.
	/// </summary>
	bool isJumped = false;
	
	Vector3 from, to;
	
	Animator characterAnimator;
	
	public DarkSpellTemplate template{
		get{ return ChestManager.Instance.directJumpTemplate; }
	}
	
	/// <summary>
	/// Moves the current player onto toVector. The yaw is turned 180 degrees, so the player faces
	/// opposite toVector's forward.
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
		
		
		// First throws when no entry matches, so JumpBackChest must have queued an entry for this
		// player before this runs.
		JumpBackPowerInfo info = GameManager.Instance.chestPowerDataTemplate.jumpBackList.First( x => x.playerId == GameManager.Instance.turnCounter );
		int randomNo = info.targetStair;
		
		// Removing the entry means each queued jump-back is used once.
		GameManager.Instance.chestPowerDataTemplate.jumpBackList.RemoveAt( GameManager.Instance.chestPowerDataTemplate.jumpBackList.IndexOf( info ) );
		
		DiceSwipeControl.Instance.isDiceThrowable = false;
		
		from = BoardView.instace.players[GameManager.Instance.turnCounter].transform.position;
		// Stair numbers are 1-based, so stair 1 maps to wayPoints[0].
		to = BoardView.instace.wayPoints[randomNo-1].position;
		
		characterAnimator = BoardView.instace.players[GameManager.Instance.turnCounter].GetComponent<UICharacterConfig>().animator;
		
		// Together with the next wait, this is 1.5 s before the arc begins.
		yield return new WaitForSeconds(0.5f);
		
		yield return new WaitForSeconds(1f);
		StartCoroutine( JumpOnBoard(1.5f, randomNo) );
		
	}
	
	
	IEnumerator JumpOnBoard( float time, int jumpTo){
		
		
		//for players facing direction
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation( to - from );
		// Keeps only the yaw, so the piece stays upright while facing the target horizontally.
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles = new Vector3( 0, BoardView.instace.players[GameManager.Instance.turnCounter].transform.eulerAngles.y, 0 );
		
		//player current position
		BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = from;
	
		float i = 0;
		// i goes from 0 to 1 at 1/time per second. With time 1.5 the rate is about 0.667, so the
		// arc takes about 1.5 s.
		float rate = 1/time;
		
		
		//************ANIMATION**********
		characterAnimator.SetTrigger("Climbing");
		//************ANIMATION**********
	
		yield return new WaitForSeconds(waitBeforeJumpTime); //delay before starting lerp
		isLand = false;
		
		while( i < 1 ){
			
			i+= Time.deltaTime * rate;
			
			// The ground position follows jumpPositionCurve, so easing comes from the curve rather
			// than from i directly.
			BoardView.instace.players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp( from, to,  BoardView.instace.jumpPositionCurve.Evaluate(i) );
			// Lifts the piece by up to 2.2 units scaled by jumpCurve, which gives the hop its
			// height.
			BoardView.instace.players[GameManager.Instance.turnCounter].transform.position += Vector3.up * 2.2f * BoardView.instace.jumpCurve.Evaluate(i);
			
			
			//************ANIMATION**********
			if(!isLand && i >= timeToLand)
			{
				isLand = true;
				characterAnimator.SetTrigger("DisMount"); //start diminute animation
			}
			//************ANIMATION**********
			
			
			yield return null;
			
			
			
		}
		
		// Hands the stored stair to the current player after the visual move.
		GameManager.Instance.currentPlayer.SetPosition(jumpTo,0.5f);
		yield return new WaitForSeconds(2f);
		
		
		//				CHECKS if movement is controlled by player's dice or `ChestOpenOnBoard` Casting option
		if( !ChestManager.Instance.isManualOpenChest )
		{
			BoardView.instace.wannaThrowDiceAfterExecution = true;
			BoardView.instace.CheckForElementsOnStep( jumpTo, false,false);
		}
		else
		{
			BoardView.instace.CheckForElementsOnStep( jumpTo, false, false );
		}
		
		
	}
	
	/// <summary>
	/// Runs CinematicMovement to completion before calling DoPostTeleportStuff.
	/// </summary>
	IEnumerator TeleportStartup(){
		
		
		 yield return StartCoroutine( CinematicMovement() );
		
		 DoPostTeleportStuff();
	
	}
	
	IEnumerator CinematicMovement(){
		
		
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		
		// Waits one frame after switching cameraMode to None before reading and moving the camera.
		yield return 0;
		
		Transform camera = CameraScenematic.instance.thisTransform;
		
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		// The helper starts at walkCycleVector and looks back toward the camera.
		cameraViewVector.rotation = Quaternion.LookRotation( ( camera.position - cameraViewVector.position ).normalized );
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;
		
		
		
		// The target sits on the world's vertical axis (x and z are 0) at toVector's height.
		Vector3 targetPos = new Vector3( 0, toVector.position.y, 0);
		
		// Aims from that point at a spot 6 units above toVector.
		Quaternion targetRot = Quaternion.LookRotation((  (toVector.position + Vector3.up*6) - targetPos ).normalized );
		
		float initialDepth = Vector3.Distance( cameraViewVector.position, camera.position );
		
		// Duration in seconds is the stair distance divided by 5, clamped to 0.5..1. A distance of
		// 3 gives 0.6 s; a distance of 10 gives 1 s.
		float animationTime = Mathf.Clamp( Mathf.Abs( currentStair - targetStair ) / 5f, .5f, 1f );
		// For example, with maxDistance 40 and animationTime 0.6 the product is 12. It is then
		// raised to initialDepth if that is larger, and capped at 40.
		float maxDepth = Mathf.Clamp( animationTime * ( template.maxDistance / 2 ), initialDepth, template.maxDistance );
		
		float rate = 1 / animationTime;
		float i = 0; 
		
		Quaternion initCameraRotation = camera.rotation;
		Vector3 initCameraPos = camera.position;
		
		while( i < 1 ){
			
			i += rate * Time.deltaTime;
			
			// The player is swapped to the target halfway through the fly-through.
			if( i >= .5f && !isJumped ){
				
					isJumped = true;
					TeleportPlayerToTarget();
				
					
			}
			
			cameraViewVector.position = Vector3.Lerp( initPos, targetPos, template.positionCurve.Evaluate(i) );
			cameraViewVector.rotation = Quaternion.Slerp( initRot, targetRot, template.rotationCurve.Evaluate(i) );
			
			
			// The camera blends from its start toward a point ahead of the helper along its
			// forward axis. The distance to that point grows from initialDepth to maxDepth, and
			// each blend uses its own template curve.
			camera.position = Vector3.Lerp( initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp( initialDepth, maxDepth, template.depthCurve.Evaluate(i) )), template.cameraPositionCurve.Evaluate(i) );
			
			// Keeps the camera height between 12 and 150.
			camera.position = new Vector3( camera.position.x, Mathf.Clamp( camera.position.y, 12, 150f), camera.position.z);
			// Turns the camera toward the current player, who changes position mid-flight after
			// the teleport.
			camera.rotation = Quaternion.Lerp( initCameraRotation, Quaternion.LookRotation( (GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i) );
			
			
			yield return 0;
		}
		
		// Applies the pose once more with the final i, which can be slightly above 1.
		cameraViewVector.position = Vector3.Lerp( initPos, targetPos, template.positionCurve.Evaluate(i) );
		cameraViewVector.rotation = Quaternion.Slerp( initRot, targetRot, template.rotationCurve.Evaluate(i) );
		
		camera.position = Vector3.Lerp( initCameraPos, cameraViewVector.position + (cameraViewVector.forward * Mathf.Lerp( initialDepth, maxDepth, template.depthCurve.Evaluate(i) )), template.cameraPositionCurve.Evaluate(i) );
		camera.position = new Vector3( camera.position.x, Mathf.Clamp( camera.position.y, 12, 150f), camera.position.z);
		camera.rotation = Quaternion.Lerp( initCameraRotation, Quaternion.LookRotation( (GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized), template.cameraLookCurve.Evaluate(i) );
		
	}
	
	public PowerType GetPowerType(){
		return PowerType.JumpBackward;
	}
	
	
}
