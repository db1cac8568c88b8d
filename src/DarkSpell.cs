/*
 * Runs the dark-spell snake. InitializeSnake spawns the setup prefab and a camera helper.
 * GrabPlayer then reads the current player's stair and target, picks the matching stair slots and
 * starts TeleportStartup. That coroutine plays a particle burst at the player, hides the player
 * and moves them to the target slot, flies the camera through CinematicMovement, plays a second
 * burst, shows the player again and raises turn-over. CinematicMovement reads its curves from the
 * template, so a template must be set before GrabPlayer.
 */
using UnityEngine;
using System.Collections;

public class DarkSpell : BaseSnake, ISnake  {
	
	public DarkSpellTemplate template;
	
	/// <summary>
	/// Helper transform the camera is placed relative to during the cinematic; InitializeSnake
	/// creates it.
	/// </summary>
	Transform cameraViewVector;
	
	// SNL
	int targetStair;
	int currentStair;
	
	/// <summary>
	/// Slot transforms on the current and target stairs, chosen by turn counter in GrabPlayer.
	/// </summary>
	Transform fromVector;
	Transform toVector;
	
	public override void Awake () {
		setupPrefabName = "SnakeSetup/DarkSpell";
		base.Awake();
	}
	
	void Update () {
		// In debug builds, pressing S replays the teleport once GrabPlayer has set fromVector.
		if(Debug.isDebugBuild && fromVector != null && Input.GetKeyDown(KeyCode.S)) {
			
			StartCoroutine(Test());
		}
	}
	
	public void InitializeSnake (object prop = null) {
		if(prop != null) {
			template = 	(DarkSpellTemplate)prop;
		}
		
		// The first child of this instance serves as the particle effect in both the pre-teleport
		// and post-teleport steps.
		setupObject = (GameObject) Instantiate(setupPrefab,Vector3.zero,Quaternion.identity);
		cameraViewVector = new GameObject("DarkSpellCameraHelper").transform;
	}
	
	public void GrabPlayer () {

		// SNL Related Stuff
		targetStair = GameManager.Instance.currentPlayer.snlTargetPosition;
		currentStair = GameManager.Instance.currentPlayer.currentStairPosition;
		
		// Slots are indexed by the turn counter, so each stair's slot list needs an entry at that
		// index.
		fromVector = GameManager.Instance.currentPlayer.wayPoints[currentStair].
			differentStairPosParent[GameManager.Instance.turnCounter];
		toVector = GameManager.Instance.currentPlayer.wayPoints[targetStair].
			differentStairPosParent[GameManager.Instance.turnCounter];
	
		StartCoroutine(TeleportStartup());
	}
	
	public void Destroy () {
		Destroy(setupObject);
		Destroy(cameraViewVector);
		// Removes only this component; the GameObject it sits on stays.
		Destroy(this);
	}
	
	void DoPreTeleportStuff () {
		Transform particle = setupObject.transform.GetChild(0);
		particle.position = GameManager.Instance.currentPlayer.thisTransform.position;
		particle.GetComponent<ParticleSystem>().Play();
	}
	
	void TeleportPlayerToTarget () {
		GameManager.Instance.currentPlayer.gameObject.SetActive(false);
		
		GameManager.Instance.currentPlayer.thisTransform.position = 
		toVector.position;
		// Subtracting 180 degrees of yaw makes the player face opposite the slot's forward
		// direction.
		GameManager.Instance.currentPlayer.thisTransform.eulerAngles = toVector.eulerAngles - Vector3.up * 180f;
	}
	
	void DoPostTeleportStuff () {
		Transform particle = setupObject.transform.GetChild(0);
		particle.position = GameManager.Instance.currentPlayer.thisTransform.position;
		particle.GetComponent<ParticleSystem>().Play();
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Puts the player back on the start slot, switches to the walk-cycle camera, and replays the
	/// whole sequence after 3 seconds.
	/// </summary>
	IEnumerator Test () {
		GameManager.Instance.currentPlayer.gameObject.SetActive(true);

		GameManager.Instance.currentPlayer.thisTransform.position = fromVector.position;
		GameManager.Instance.currentPlayer.thisTransform.rotation = fromVector.rotation;

		PlayerControl.RaiseOnChangeCameraMode(CameraScenematic.CameraMode.walkCycle);
		yield return new WaitForSeconds(3f);
		
		StartCoroutine(TeleportStartup());
	}
	
	IEnumerator TeleportStartup () {
		DoPreTeleportStuff();
		// Gives the first burst 1.5 seconds before the player vanishes.
		yield return new WaitForSeconds(1.5f);
		
		TeleportPlayerToTarget();
		// The player stays hidden for the whole camera move and reappears only in
		// DoPostTeleportStuff.
		yield return StartCoroutine(CinematicMovement());
		
		DoPostTeleportStuff();
		yield return new WaitForSeconds(.5f);
		
		PlayerControl.RaiseTurnOver();
	}
	
	IEnumerator CinematicMovement () {
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		// Waits one frame after clearing the camera mode before taking over the camera transform.
		yield return 0;
		
		Transform camera = CameraScenematic.instance.thisTransform;
		cameraViewVector.position = CameraScenematic.instance.walkCycleVector.position;
		cameraViewVector.rotation = Quaternion.LookRotation((camera.position - 
			cameraViewVector.position).normalized);
		
		Vector3 initPos = cameraViewVector.position;
		Quaternion initRot = cameraViewVector.rotation;
		
		// The aim point sits on the world vertical axis at the target's height and looks toward a
		// spot 6 units above the target.
		Vector3 targetPos = new Vector3(0f,toVector.position.y,0f);
		Quaternion targetRot = Quaternion.LookRotation((toVector.position + 
			Vector3.up * 6f - targetPos).normalized);
		
		float initialDepth = Vector3.Distance(cameraViewVector.position, camera.position);
		// Duration is one second per 5 stairs travelled, held to 1 to 2 seconds. A move from stair
		// 12 to stair 3 lasts 9/5 = 1.8 s. With maxDistance 20, the depth then reaches 1.8 * 10 =
		// 18.
		float animationTime = Mathf.Clamp(Mathf.Abs(currentStair - targetStair)/5f, 1, 2);
		float maxDepth = Mathf.Clamp(animationTime * (template.maxDistance/2f), initialDepth, template.maxDistance);
		float rate = 1 / animationTime;
		float i = 0.0f;
		
		Quaternion initCameraRotation = camera.rotation;
		Vector3 initCameraPos = camera.position;
		
		while(i < 1.0f) {
			// Progress i grows by elapsed time over animationTime. Each curve maps it to a blend
			// weight for one of: helper position, helper rotation, depth, camera position, camera
			// look.
			i += rate * Time.deltaTime;
			cameraViewVector.position = Vector3.Lerp(initPos,targetPos,template.positionCurve.Evaluate(i));
			cameraViewVector.rotation = Quaternion.Slerp(initRot,targetRot,template.rotationCurve.Evaluate(i));

			camera.position = Vector3.Lerp(initCameraPos, 
				cameraViewVector.position + cameraViewVector.forward * Mathf.Lerp(initialDepth,
				maxDepth,template.depthCurve.Evaluate(i)),template.cameraPositionCurve.Evaluate(i));
			camera.rotation = Quaternion.Lerp(initCameraRotation, 
				Quaternion.LookRotation(
					(GameManager.Instance.currentPlayer.thisTransform.position - 
						camera.position).normalized),
						template.cameraLookCurve.Evaluate(i)
			);
			yield return 0;
		}
	}
}
