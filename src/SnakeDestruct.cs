/*
 * Moves the current player from their stair to the target stair by shrinking them, relocating them
 * and growing them back, with a camera sweep in between, then ends the turn. GrabPlayer resolves
 * both stair spots and starts TeleportStartup, which runs ScalePlayer, TeleportPlayerToTarget and
 * CinematicMovement in sequence. A particle effect from the first child of the setup object plays
 * at the start and landing spots, so InitializeSnake must run before GrabPlayer.
 */
using UnityEngine;
using System.Collections;

public class SnakeDestruct : BaseSnake, ISnake {

	public SnakeDestructTemplate template;

	//Camera vector
	Transform cameraViewVector;

	//References
	int targetStair;
	int currentStair;
	Transform fromVector;
	Transform toVector;

	public override void Awake(){
		// Assigned before base.Awake so the base sees this path.
		setupPrefabName = "SnakeSetup/Destruct";
		base.Awake();
	}

	public void InitializeSnake(object prop = null){
		// A null prop keeps the template already on the component.
		if(prop != null){
			template = (SnakeDestructTemplate)prop;
		}
		setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);

		cameraViewVector = new GameObject("DestructCameraHelper").transform;
	}

	public void GrabPlayer(){
		targetStair = GameManager.Instance.currentPlayer.snlTargetPosition;
		currentStair = GameManager.Instance.currentPlayer.currentStairPosition;
		// Each stair's spot is picked by GameManager.Instance.turnCounter.
		fromVector = GameManager.Instance.currentPlayer.wayPoints[currentStair].differentStairPosParent[GameManager.Instance.turnCounter];
		toVector = GameManager.Instance.currentPlayer.wayPoints[targetStair].differentStairPosParent[GameManager.Instance.turnCounter];
		StartCoroutine(TeleportStartup());
	}

	public void Destroy() {
		// The null check lets Destroy run even if InitializeSnake never did.
		if(cameraViewVector != null){
			Destroy(cameraViewVector.gameObject);
		}
		Destroy(setupObject);
	}

	//////////////////////Animation////////////////////// 
	void DoPreTeleportStuff(){
		// Requires the setup object's first child to carry a ParticleSystem.
		Transform effectPart = setupObject.transform.GetChild(0);
		effectPart.position = GameManager.Instance.currentPlayer.thisTransform.position;
		effectPart.GetComponent<ParticleSystem>().Play();
	}

	void TeleportPlayerToTarget(){
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = false;
		// The controller is disabled before the direct write; the player lands 0.2 units above the
		// spot.
		GameManager.Instance.currentPlayer.thisTransform.position = toVector.position + Vector3.up * 0.2f;
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up*180;
	}

	void DoPostTeleportStuff(){
		GameManager.Instance.currentPlayer.thisCharacterController.enabled = true;
	}
	/////////////////////////////////////////////////////

	IEnumerator Test(){
		// Replays the effect: puts the player back on fromVector, switches to the walk-cycle
		// camera and restarts TeleportStartup after 3 seconds.
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);
		GameManager.Instance.currentPlayer.thisTransform.position = fromVector.position;
		GameManager.Instance.currentPlayer.thisTransform.rotation = fromVector.rotation;
		PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.walkCycle);
		yield return new WaitForSeconds(3);
		StartCoroutine(TeleportStartup());
	}

	/// <summary>
	/// A rate of 2 takes about half a second; Vector3.Lerp clamps i, so the final frame lands
	/// exactly on the to scale even when i passes 1.
	/// </summary>
	IEnumerator ScalePlayer(float from , float to){
		float rate = 2f;
		float i = 0;
		Transform player = GameManager.Instance.currentPlayer.thisTransform;
		while(i < 1){
			i += rate * Time.deltaTime;
			player.localScale = Vector3.Lerp(Vector3.one * from, Vector3.one * to, i);
			yield return 0;
		}
	}

	IEnumerator TeleportStartup()
	{
		DoPreTeleportStuff();
		// Shrinks to 2 percent scale before the move.
		yield return StartCoroutine(ScalePlayer(1 , 0.02f));
		yield return new WaitForSeconds(0.25f);
		TeleportPlayerToTarget();
		yield return StartCoroutine(CinematicMovement());
		// The same burst as at the start, now at the landing spot.
		Transform effectPart = setupObject.transform.GetChild(0);
		effectPart.position = GameManager.Instance.currentPlayer.thisTransform.position;
		effectPart.GetComponent<ParticleSystem>().Play();
		yield return StartCoroutine(ScalePlayer(0.02f , 1));
		DoPostTeleportStuff();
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
		// Sweep time is the stair gap / 5, kept within 1..3 seconds. A gap of 20 gives 4, which is
		// clamped to 3, and maxDepth then reaches maxDistance.
		var animationTime = Mathf.Clamp(Mathf.Abs(currentStair - targetStair)/5f, 1 , 3);
		// For a gap of 6, animationTime is 1.2 and this gives 0.4 of maxDistance, raised to
		// initialDepth if that is larger.
		var maxDepth = Mathf.Clamp(animationTime * (template.maxDistance/ 3) , initialDepth , template.maxDistance); 
		var rate = 1.0f/animationTime;
		var i = 0.0f;
		var initCameraRotation = camera.rotation;
		var initCameraPos = camera.position;
		while(i < 1.0f){
			i += rate * Time.deltaTime;
			cameraViewVector.position = Vector3.Lerp(initPos, targetPos, template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));
			camera.position = Vector3.Lerp(initCameraPos, cameraViewVector.position +  cameraViewVector.forward * Mathf.Lerp(initialDepth, maxDepth, template.depthCurve.Evaluate(i)), template.cameraPositionCurve.Evaluate(i));
			camera.rotation = Quaternion.Lerp(initCameraRotation,Quaternion.LookRotation((GameManager.Instance.currentPlayer.thisTransform.position - camera.position).normalized),template.cameraLookCurve.Evaluate(i));
			yield return 0;
		}
	}
}

[System.Serializable]
public class SnakeDestructTemplate {
	public AnimationCurve depthCurve;
	public AnimationCurve positionCurve;
	public AnimationCurve rotationCurve;
	public AnimationCurve cameraLookCurve;
	public AnimationCurve cameraPositionCurve;
	public float maxDistance;
}
