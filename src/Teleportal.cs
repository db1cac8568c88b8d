/*
 * Teleports the current player from their stair to the target stair. The player is hidden during
 * the move, and a camera sweep follows the landing before control returns. GrabPlayer resolves
 * both stair spots and starts TeleportStartup. That coroutine plays a particle burst, deactivates
 * and moves the player, runs CinematicMovement, plays the burst again and reactivates the player.
 * It then ends the turn.
 */
using UnityEngine;
using System.Collections;

public class Teleportal : BaseSnake, ISnake {

	public SnakeTeleportTemplate template;

	//Camera vector
	Transform cameraViewVector;

	//References
	int targetStair;
	int currentStair;
	Transform fromVector;
	Transform toVector;

	public override void Awake(){
		setupPrefabName = "SnakeSetup/Teleport";
		base.Awake();
	}

	void Update(){
		// In debug builds only, pressing S after GrabPlayer has set fromVector replays the
		// teleport through Test.
		if(Debug.isDebugBuild && fromVector != null && Input.GetKeyDown(KeyCode.S)){
			StartCoroutine(Test());
		}
	}

	public void InitializeSnake(object prop = null){
		if(prop != null){
			// A null prop keeps the template already on the component.
			template = (SnakeTeleportTemplate)prop;
		}
		setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
		cameraViewVector = new GameObject("TeleportalCameraHelper").transform;
	}

	public void GrabPlayer(){
		targetStair = GameManager.Instance.currentPlayer.snlTargetPosition;
		currentStair = GameManager.Instance.currentPlayer.currentStairPosition;
		fromVector = GameManager.Instance.currentPlayer.wayPoints[currentStair].differentStairPosParent[GameManager.Instance.turnCounter];
		toVector = GameManager.Instance.currentPlayer.wayPoints[targetStair].differentStairPosParent[GameManager.Instance.turnCounter];
		StartCoroutine(TeleportStartup());
	}

	public void Destroy() {
		if(cameraViewVector != null){
			Destroy(cameraViewVector.gameObject);
		}
		Destroy(setupObject);
		// Removes this component as well, after the helper and setup objects.
		Destroy(this);
	}

	//////////////////////Animation////////////////////// 
	void DoPreTeleportStuff(){
		Transform effectPart = setupObject.transform.GetChild(0);
		effectPart.position = GameManager.Instance.currentPlayer.thisTransform.position;
		effectPart.GetComponent<ParticleSystem>().Play();
	}

	void TeleportPlayerToTarget(){
		// The player object is deactivated rather than shrunk; TeleportStartup reactivates it 0.7
		// seconds after the landing burst.
		GameManager.Instance.currentPlayer.gameObject.SetActive(false);
		GameManager.Instance.currentPlayer.thisTransform.position = toVector.position;
		// Faces opposite the landing waypoint's forward.
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up*180;
	}

	void DoPostTeleportStuff(){
		Transform effectPart = setupObject.transform.GetChild(0);
		effectPart.position = GameManager.Instance.currentPlayer.thisTransform.position;
		effectPart.GetComponent<ParticleSystem>().Play();
	}
	/////////////////////////////////////////////////////

	IEnumerator Test(){
		// Reactivates the player first, because a teleport leaves the player inactive until the
		// end of TeleportStartup.
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);
		GameManager.Instance.currentPlayer.thisTransform.position = fromVector.position;
		GameManager.Instance.currentPlayer.thisTransform.rotation = fromVector.rotation;
		PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.walkCycle);
		yield return new WaitForSeconds(3);
		StartCoroutine(TeleportStartup());
	}

	IEnumerator TeleportStartup()
	{
		DoPreTeleportStuff();
		yield return new WaitForSeconds(0.25f);
		TeleportPlayerToTarget();
		yield return StartCoroutine(CinematicMovement());
		// Plays the setup object's first-child burst again, now at the landing spot.
		DoPostTeleportStuff();
		yield return new WaitForSeconds(0.7f);
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		PlayerControl.RaiseTurnOver();
	}

	IEnumerator CinematicMovement(){
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return 0;
		var camera = CameraScenematic.instance.thisTransform;
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation((camera.position - cameraViewVector.position).normalized);
		var initPos = cameraViewVector.position;
		var initRot = cameraViewVector.rotation;
		var targetPos = new Vector3(0,toVector.position.y,0);
		var targetRot = Quaternion.LookRotation(((toVector.position + Vector3.up*6) - targetPos).normalized);
		var initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
		// Sweep time is the stair gap / 5, kept within 2..5 seconds. A gap of 10 gives 2 and a
		// maxDepth of 0.4 of maxDistance; a gap of 30 gives 6, clamped to 5, so maxDepth reaches
		// maxDistance.
		var animationTime = Mathf.Clamp(Mathf.Abs(currentStair - targetStair)/5f, 2 , 5);
		var maxDepth = Mathf.Clamp(animationTime * (template.maxDistance/ 5) , initialDepth , template.maxDistance); 
		var rate = 1.0f/animationTime;
		var i = 0.0f;
		var initCameraRotation = camera.rotation;
		var initCameraPos = camera.position;
		while(i < 1.0f){
			i += rate * Time.deltaTime;
			cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));
			camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position +  cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i)), template.cameraPositionCurve.Evaluate(i));
			// The camera keeps aiming at the player's transform even while the player object is
			// inactive.
			camera.rotation = Quaternion.Lerp(initCameraRotation,Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),template.cameraLookCurve.Evaluate(i));
			yield return 0;
		}
	}
}

[System.Serializable]
public class SnakeTeleportTemplate {
	public AnimationCurve depthCurve;
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve cameraLookCurve;
	public AnimationCurve cameraPositionCurve;
	public float maxDistance;
}
