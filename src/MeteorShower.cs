/*
 * Moves the current player toward a lower-numbered target stair while meteors fall around them.
 * GrabPlayer records both stair indices and starts MovePlayerToDesire. For a gap under 10, that
 * coroutine walks the player stair by stair. For a larger gap it walks three stairs and hands off
 * to TeleportStartup, which places the player on the target and runs CinematicMovement while
 * DoAllAroundMeteor drops meteors over the skipped stairs. Every meteor goes through the helper
 * taken from the instantiated setup object, so InitializeSnake must run before GrabPlayer.
 */
using UnityEngine;
using System.Collections;

public class MeteorShower : BaseSnake, ISnake {

	public MeteorShowerHelper helper;
	//Camera vector
	Transform cameraViewVector;
	public MeteorTemplate template;

	//References
	int targetStair;
	/// <summary>
	/// Indices into the player's wayPoints. In the long-gap path currentStair is overwritten with
	/// the stair reached on foot, and that value then sets the camera sweep time and the meteor
	/// spread.
	/// </summary>
	int currentStair;
	/// <summary>
	/// Assigned only in the long-gap branch of MovePlayerToDesire; toVector is the landing spot
	/// used by TeleportPlayerToTarget and CinematicMovement.
	/// </summary>
	Transform fromVector;
	Transform toVector;

	public override void Awake(){
		// Assigned before base.Awake is called, so the base sees this path when it runs.
		setupPrefabName = "SnakeSetup/MeteorShower";
		base.Awake();
	}

	public void InitializeSnake(object prop = null){
		// A null prop keeps whatever template the component already holds; any other prop must be
		// a MeteorTemplate or the cast throws.
		if(prop != null){
			template = (MeteorTemplate)prop;
		}
		setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
		helper = setupObject.GetComponent<MeteorShowerHelper>();
		// A bare scene object that CinematicMovement moves as a pivot for the camera; Destroy
		// removes it again.
		cameraViewVector = new GameObject("MeteorShowerCameraHelper").transform;
	}

	public void GrabPlayer(){
		targetStair = GameManager.Instance.currentPlayer.snlTargetPosition;
		currentStair = GameManager.Instance.currentPlayer.currentStairPosition;
		StartCoroutine(MovePlayerToDesire());
	}

	public void Destroy() {
		Destroy(cameraViewVector.gameObject);
		Destroy(setupObject);
		// Removes this component too, after its two helper objects.
		Destroy(this);
	}

	//////////////////////Animation////////////////////// 
	void DoPreTeleportStuff(){
	}

	void TeleportPlayerToTarget(){
		// The CharacterController is switched off before the transform is written directly;
		// DoPostTeleportStuff switches it back on.
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
		GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
		// Yaw is the waypoint's yaw minus 180 degrees, so the player faces opposite the waypoint's
		// forward.
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up*180;
	}

	void DoPostTeleportStuff(){
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);
	}
	/////////////////////////////////////////////////////

	IEnumerator MovePlayerToDesire(){
		// The first meteor lands around the starting stair before the player starts moving.
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[currentStair].middlePoint);
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.walk);
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.MeteorShower;
		// Positive when the target has a lower index. A target at or above the current stair also
		// takes the first branch, where the loop then runs zero times.
		var totalSteps = currentStair - targetStair; 
		if(totalSteps < 10 ){
			for(int i = currentStair; i > targetStair ; i--){
				helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint);
				yield return StartCoroutine(MoveToEachStair(i , i-1));
				// Example: from 20 to 15, after the step from 18 the gap 18-15=3 switches to the
				// walk-cycle camera for the remaining stairs.
				if((i - targetStair) <= 3){
					CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
				}
			}
			GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.stopIdel);
		}
		else{
			var i = 0;
			// Walks exactly three stairs: from 40 the loop runs for 40, 39 and 38 and leaves i at
			// 37.
			for( i = currentStair ; i > (currentStair - 3) ; i-- ){
				helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[i].middlePoint);
				yield return StartCoroutine(MoveToEachStair(i , i-1));
				if((i - targetStair) <= 3){
					CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
				}
			}
			// The stair actually reached becomes the teleport's starting stair.
			currentStair = i;
			// The spot on each stair is chosen by GameManager.Instance.turnCounter.
			fromVector = GameManager.Instance.currentPlayer.wayPoints[currentStair].differentStairPosParent[GameManager.Instance.turnCounter];
			toVector = GameManager.Instance.currentPlayer.wayPoints[targetStair].differentStairPosParent[GameManager.Instance.turnCounter];
			GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.stop);
			yield return StartCoroutine(TeleportStartup());
		}
	}

	/// <summary>
	/// Finishes only when the player's currentStairPosition equals to; this method does not change
	/// that value itself.
	/// </summary>
	IEnumerator MoveToEachStair(int from,int to){
		var fromTransform = GameManager.Instance.currentPlayer.wayPoints[from].differentStairPosParent[GameManager.Instance.turnCounter];
		var toTransform = GameManager.Instance.currentPlayer.wayPoints[to].differentStairPosParent[GameManager.Instance.turnCounter];
		var playerController = GameManager.Instance.currentPlayer.thisCharacterController;
		var playerTransform = GameManager.Instance.currentPlayer.thisTransform;
		var fromRot = GameManager.Instance.currentPlayer.thisTransform.rotation;
		Quaternion toRot = Quaternion.Euler(new Vector3(0,Quaternion.LookRotation((toTransform.position - fromTransform.position).normalized).eulerAngles.y,0));
		while( GameManager.Instance.currentPlayer.currentStairPosition != to ){
			// The heading is recomputed from the player's current position and keeps only the yaw,
			// so the player turns flat toward the spot.
			toRot = Quaternion.Euler(new Vector3(0,Quaternion.LookRotation((toTransform.position - playerTransform.position).normalized).eulerAngles.y,0));
			// A factor of walkSpeed*deltaTime eases the turn over several frames instead of
			// snapping.
			playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, toRot,GameManager.Instance.currentPlayer.walkSpeed * Time.deltaTime);	
			// Movement follows the player's current forward, so the path curves while the turn
			// catches up.
			playerController.Move(playerTransform.forward * GameManager.Instance.currentPlayer.walkSpeed * Time.deltaTime);
			yield return 0;
		}
	}

	/// <summary>
	/// Pauses briefly, snaps to toVector, runs the camera sweep, restores control, then ends the
	/// turn half a second later.
	/// </summary>
	IEnumerator TeleportStartup()
	{
		DoPreTeleportStuff();
		yield return new WaitForSeconds(0.25f);
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.stopIdel);
		TeleportPlayerToTarget();
		yield return StartCoroutine(CinematicMovement());
		DoPostTeleportStuff();
		yield return new WaitForSeconds(0.5f);
		PlayerControl.RaiseTurnOver();
	}

	IEnumerator CinematicMovement(){
		// The mode is set to None and one frame passes before this coroutine starts writing the
		// camera transform.
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return 0;
		var camera = CameraScenematic.instance.thisTransform;
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);
		var initPos = cameraViewVector.position;
		var initRot = cameraViewVector.rotation;
		// The pivot travels to the world's vertical axis at the target's height and ends looking
		// at a point 6 units above the target.
		var targetPos = new Vector3(0,toVector.position.y,0);
		var targetRot = Quaternion.LookRotation(((toVector.position + Vector3.up*6) - targetPos).normalized);
		var initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
		// Sweep length in seconds is the stair gap / 5, kept within 1..2. From 37 to 20 this gives
		// 3.4, which is clamped to 2.
		var animationTime = Mathf.Clamp(Mathf.Abs(currentStair - targetStair)/5f, 1 , 2);
		// With animationTime 2 this equals maxDistance when initialDepth is no larger. With 1 it
		// is half of maxDistance, raised to initialDepth if that is bigger.
		var maxDepth = Mathf.Clamp(animationTime * (template.maxDistance/ 2) , initialDepth , template.maxDistance); 
		var rate = 1.0f/animationTime;
		var i = 0.0f;
		var initCameraRotation = camera.rotation;
		var initCameraPos = camera.position;
		// Meteors start alongside the sweep and are not awaited.
		StartCoroutine(DoAllAroundMeteor(animationTime));
		while(i < 1.0f){
			i += rate * Time.deltaTime;
			cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));
			// The camera target sits in front of the pivot at a depth moving from initialDepth to
			// maxDepth, and cameraPositionCurve blends from the starting position toward it.
			camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position +  cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i)), template.cameraPositionCurve.Evaluate(i));
			// Each frame the rotation blends toward looking at the player.
			camera.rotation = Quaternion.Lerp(initCameraRotation,Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),template.cameraLookCurve.Evaluate(i));
			yield return 0;
		}
	}

	/// <summary>
	/// Drops five meteors on stairs between currentStair and targetStair. Four land at once at 20,
	/// 40, 60 and 80 percent of the way, and a fifth lands at 90 percent after a fifth of
	/// totalTime. From 37 to 20 those stairs are 34, 30, 27, 23 and 22.
	/// </summary>
	private IEnumerator DoAllAroundMeteor(float totalTime){
		var time = 0.2f;
		helper.eachMeteorCollideTime = 1f;
		var no = (int)Mathf.RoundToInt(Mathf.Lerp(currentStair, targetStair, time));
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[no].middlePoint);
		time+=0.20f;
		no = (int)Mathf.RoundToInt(Mathf.Lerp(currentStair, targetStair, time));
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[no].middlePoint);
		time+=0.20f;
		no = (int)Mathf.RoundToInt(Mathf.Lerp(currentStair, targetStair, time));
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[no].middlePoint);
		time+=0.20f;
		no = (int)Mathf.RoundToInt(Mathf.Lerp(currentStair, targetStair, time));
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[no].middlePoint);
		yield return new WaitForSeconds(totalTime * 0.2f);
		time += 0.10f;
		no = (int)Mathf.RoundToInt(Mathf.Lerp(currentStair, targetStair, time));
		helper.ShowerMeteorAround(GameManager.Instance.currentPlayer.wayPoints[no].middlePoint);
	}
}

/// <summary>
/// Tuning for CinematicMovement: five curves sampled by sweep progress, plus maxDistance, the upper
/// limit on camera depth. Serializable so it can be filled in the inspector.
/// </summary>
[System.Serializable]
public class MeteorTemplate {
	public AnimationCurve depthCurve;
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve cameraLookCurve;
	public AnimationCurve cameraPositionCurve;
	public float maxDistance;
}
