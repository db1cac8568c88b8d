/*
 * Runs the default ladder sequence. InitializeLadder instantiates a setup prefab at the origin and
 * looks up its ladder, particle and animator children, and ClimbLadder then starts a coroutine
 * chain. _ClimbLadder places the ladder at the player, opens it, waits for the particle controller
 * to report open and hands the camera to a tower cinematic. WaitForLadder then calls
 * AfterLadderAnimation, and PlayerDown closes and hides the ladder before AfterSnakeOrLadder ends
 * the turn unless a magical chest is found. Every wait loop also exits once isSkipAnimation is
 * set, so a skip reduces the chain to its state changes.
 */
using UnityEngine;
using System.Collections;

public class DefaultLadder : BaseLadder, ILadder {

	public GameObject ladder;
	public GameObject ladderParticles;
	public Animator ladderAnimator;

	public override void Awake() {
		setupPrefabName = "LaddersSetup/DefaultLadderSetup";
		base.Awake();
	}

	public void InitializeLadder(object param) {
		// Cleared here and again in ClimbLadder, so each new sequence starts with its waits
		// enabled.
		isSkipAnimation = false;
		setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
		InitializeLadderFixtures();
	}

	/// <summary>
	/// LadderController calls this right after InitializeLadder, so setupObject and the fixture
	/// fields are already assigned.
	/// </summary>
	public void ClimbLadder() {
		isSkipAnimation = false;
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.LadderScene;
		SoundManager.soundInstance.PlayBeginOfEnd();
		StartCoroutine(_ClimbLadder(2f));
	}

	public void Destroy() {
		Destroy(setupObject);
	}

	/// <summary>
	/// Must run after setupObject exists. If a named child is absent, FindChild returns null and
	/// the .gameObject or GetComponent access that follows throws.
	/// </summary>
	void InitializeLadderFixtures() {
		ladder = setupObject.transform.FindChild("Ladder Particles").gameObject;
		ladderParticles = setupObject.transform.FindChild("LadderParts").gameObject;
		ladderAnimator = ladder.transform.FindChild("HelixBase").GetComponent<Animator>();
	}

	public void SetLadderPosition() {
		ladder.transform.position = GameManager.Instance.currentPlayer.thisTransform.position;
	}

	/// <summary>
	/// The animator consumes these triggers, but _ClimbLadder and PlayerDown learn the open or
	/// closed state by polling LadderParticleControl.Instance.isOpen, not this animator.
	/// </summary>
	public void LadderDown() {
		ladderAnimator.SetTrigger("isOpen");
	}
	public void LadderUp() {
		ladderAnimator.SetTrigger("isClose");
	}

	public void SetLadderCamState() {
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.TowerScenematics;
		CameraScenematic.instance.targetWayPointCam = GameManager.Instance.currentPlayer.snlTargetPosition;
		CameraScenematic.instance.wayPointCam = GameManager.Instance.currentPlayer.currentStairPosition;
	}

	public void PlayLadderInSounds() {
		SoundManager.soundInstance.LadderMoveEffects(ladder.transform);
		SoundManager.soundInstance.LadderSparkLoop(ladder.transform);
		SoundManager.soundInstance.TeleportLoop(ladder.transform);
	}

	public void AfterSnakeOrLadder() {
		// The board view receives currentStairPosition - 1, so its index runs one below the stair
		// index. When CheckForMagicalChest returns true, no turn-over is raised from here.
		BoardView.instace.SetMyPosition(GameManager.Instance.currentPlayer.currentStairPosition - 1);
		if (!GameManager.Instance.currentPlayer.CheckForMagicalChest(GameManager.Instance.currentPlayer.currentStairPosition, false)) {
			PlayerControl.RaiseTurnOver();
		}
	}

	public void AfterLadderAnimation() {
		// Moves the player via SetPositionAtTarget(0.5f) and puts the ladder under them before the
		// closing sequence starts. It is reached once per climb: either directly when skipping, or
		// under the isLadderCall guard in WaitForLadder.
		GameManager.Instance.currentPlayer.SetPositionAtTarget(0.5f);
		ladder.transform.position = GameManager.Instance.currentPlayer.thisTransform.position;
		StartCoroutine(PlayerDown());
	}

	IEnumerator _ClimbLadder(float time) {
		bool isLadderCall = false;
		SetLadderPosition();
		ladder.SetActive(true);
		SoundManager.soundInstance.LadderStartEndSpark(ladder.transform);
		if (!isSkipAnimation) {
			CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.LadderScene;
		}
		ladderParticles.SetActive(true);
		CameraScenematic.instance.trails = ladderParticles.transform;
		LadderDown();
		while (!LadderParticleControl.Instance.isOpen && !isSkipAnimation) {
			yield return 0;
		}
		if (!isSkipAnimation) {
			SetLadderCamState();
			PlayLadderInSounds();
		}
		if (!isSkipAnimation) {
			yield return StartCoroutine(WaitForLadder(isLadderCall));
		} else {
			AfterLadderAnimation();
		}
		yield return new WaitForEndOfFrame();
		// Points the camera back at the player whose turn it is, indexed by turnCounter.
		CameraScenematic.instance.targetBoy = GameManager.Instance.Players[GameManager.Instance.turnCounter].transform;
	}

	IEnumerator WaitForLadder(bool isLadderCall) {
		// Loops until the camera waypoint equals snlTargetPosition and the player's climb
		// controller reports climbing. Once the camera is within 3 waypoints of the target, it
		// waits Time.deltaTime*50 seconds for climbs under 35 stairs and *30 otherwise; at 60 fps
		// that is about 0.83 s or 0.5 s. isLadderCall is a by-value copy, so its guard only spans
		// this coroutine.
		while ((CameraScenematic.instance.wayPointCam != GameManager.Instance.currentPlayer.snlTargetPosition ||
			!GameManager.Instance.currentPlayer.climbController.IsClimbing) && !isSkipAnimation) {
			if (CameraScenematic.instance.wayPointCam >= (GameManager.Instance.currentPlayer.snlTargetPosition - 3) && !isLadderCall) {
				if (GameManager.Instance.currentPlayer.snlTargetPosition - GameManager.Instance.currentPlayer.currentStairPosition < 35) {
					yield return new WaitForSeconds(Time.deltaTime * 50f);
				} else {
					yield return new WaitForSeconds(Time.deltaTime * 30f);
				}
				isLadderCall = true;
				SoundManager.soundInstance.LadderMoveEffects(ladder.transform);
				AfterLadderAnimation();

			}
			yield return 0;
		}
		if (!isLadderCall) {
			AfterLadderAnimation();
		}
		yield return 0;
	}

	/// <summary>
	/// Stops the loops, triggers the close, then waits until the player stops climbing and the
	/// particles report closed. It pauses 0.2 s before and after hiding the objects.
	/// </summary>
	IEnumerator PlayerDown() {
		if (!isSkipAnimation) {
			SoundManager.soundInstance.LadderStartEndSpark(ladder.transform);
			SoundManager.soundInstance.StopTelepotyLoop();
			SoundManager.soundInstance.StopLadderSpark();
		}
		LadderUp();
		while ((GameManager.Instance.currentPlayer.climbController.IsClimbing) && !isSkipAnimation) {
			yield return 0;
		}
		while (LadderParticleControl.Instance.isOpen && !isSkipAnimation) {
			yield return 0;
		}
		if (!isSkipAnimation) {
			SoundManager.soundInstance.StopBeginOfEnd();
		}
		if (!isSkipAnimation) {
			yield return new WaitForSeconds(.2f);
		}
		ladderParticles.SetActive(false);
		ladder.SetActive(false);
		if (!isSkipAnimation) {
			yield return new WaitForSeconds(.2f);
		}
		AfterSnakeOrLadder();
	}
}
