/*
 * Runs the snake-eats-player sequence for the current player through the chain WaitForGrabe →
 * CameraDoorAnimation → OpenDoorWithSnake → SnakeAnimation → FallDownAfterSnakeEat. The chain ends
 * by raising the turn-over event. setupObject is created in InitializeSnake, and each coroutine
 * uses it and GameManager's current player and stair. Unlike the boy variant, the door flag is
 * reset right after the door closes, with no one-second pause. The catch-position helper also
 * steps only slightly toward the door.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MonkSnake : BaseSnake, ISnake
{
	public FatManTemplate template;
	GameObject fatManGrabParticles;
	
	#region Initialization
	public override void Awake()
	{
		setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
		base.Awake();

		fatManGrabParticles = Resources.Load("SnakeSetup/FatMan/Fat-Man-Grab-Particles") as GameObject;
	}
	
	/// <summary>
	/// The setup object is instantiated at the origin on every call. A non-null prop must be a
	/// FatManTemplate, or the cast throws.
	/// </summary>
	public void InitializeSnake(object prop = null)
	{
		if (prop != null)
		{
			template = (FatManTemplate)prop;
		}
		
		setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
	}
	#endregion
	
	/// <summary>
	/// The 0.2 music volume set here lasts until FallDownAfterSnakeEat sets it back to 1.
	/// </summary>
	public void GrabPlayer()
	{ 
		AudioController.SetCategoryVolume("Music", 0.2f);
		
		StartCoroutine(WaitForGrabe());
	}
	
	/// <summary>
	/// Only the setup object and this component are destroyed, not the GameObject.
	/// </summary>
	public void Destroy()
	{
		Destroy(setupObject);
		Destroy(this);
	}
	
	#region some methods which is used by animation event
	/// <summary>
	/// Clamping to 1..99 makes stair 0 read waypoint 1. The rig is flattened to yaw, then moved 2
	/// units backward and a third of a unit along the animator's up.
	/// </summary>
	void SetCinematicVectorPosition()
	{
		CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].signageBoard.position;
		CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform.parent.position).normalized);
		CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
		CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position + CinematicAnimator.Instance.transform.parent.forward * -2 + CinematicAnimator.Instance.transform.up / 3;
	}
	
	void OpenThisDoor(Animator doorAnimator)
	{
		doorAnimator.enabled = true;
		doorAnimator.SetBool("IsOpen", true);
	}
	
	void CloseThisDoor(Animator doorAnimator)
	{
		doorAnimator.SetBool("IsOpen", false);
	}
	
	void AfterSnakeOrLadder()
	{
		PlayerControl.RaiseTurnOver();
	}
	#endregion
	
	#region SnakeAnimationEntry
	/// <summary>
	/// The snake is placed 0.2 below the player and turned to yaw only, facing away from the
	/// walk-cycle point.
	/// </summary>
	void SnakeEntry() 		
	{
		Vector3 thisPos = GameManager.Instance.currentPlayer.thisTransform.position;
		thisPos.y -= 0.2f;
		AnimationController.instance.snake.transform.position = thisPos;
		AnimationController.instance.snake.transform.rotation = Quaternion.LookRotation(GameManager.Instance.currentPlayer.thisTransform.position - CameraScenematic.instance.walkCycleVector.position);
		AnimationController.instance.snake.transform.eulerAngles = new Vector3(0, AnimationController.instance.snake.transform.eulerAngles.y, 0);
		AnimationController.instance.snakeAnimator.SetBool("IsEating", true);
	}
	#endregion
	
	/// <summary>
	/// The two end-of-frame waits put the setup after GrabPlayer's frame. Clearing isEaten keeps
	/// SnakeAnimation from finishing on a stale flag.
	/// </summary>
	IEnumerator WaitForGrabe()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if (SankeAnimationControl.Instance)
		{
			SankeAnimationControl.Instance.isEaten = false;
		}
		AnimationController.instance.snake = setupObject;
		AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
		
		StartCoroutine("CameraDoorAnimation", 2f);
	}
	
	#region CameraAnimation
	#region CameraAnimationForSnake
	/// <summary>
	/// Counting pauses while the stair index is 0. After 0.7 s counted, the snake is activated
	/// once; at 1 s the door sequence starts.
	/// </summary>
	IEnumerator CameraDoorAnimation(float time)
	{
		float timeRate = 0;
		bool isSnakeEat = false;
		
		SetCinematicVectorPosition();
		
		while (timeRate < 1)
		{
			if (GameManager.Instance.currentPlayer.currentStairPosition != 0)
			{
				timeRate += Time.deltaTime;
				if (timeRate > 0.7f && !isSnakeEat)
				{
					setupObject.SetActive(true);
					isSnakeEat = true;
				}
			}
			
			yield return 0;
		}
		StartCoroutine(OpenDoorWithSnake());
	}
	
	/// <summary>
	/// The loop holds until the door reports open. The sound wait is frame-dependent, 140 ×
	/// deltaTime, e.g. about 4.7 s at 30 fps.
	/// </summary>
	IEnumerator OpenDoorWithSnake()
	{
		OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
		DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
		while (!doorControl.isDoorOpen)
		{
			yield return 0;
		}
		StartCoroutine("SnakeAnimation");
		SnakeEntry();
		yield return new WaitForSeconds((128 + 12) * Time.deltaTime);
		SoundManager.soundInstance.PlayBeginOfEnd();
		yield return 0;
	}
	
	/// <summary>
	/// Waits for isEaten from SankeAnimationControl. If that flag is never set, the door stays open
	/// and the fall never starts.
	/// </summary>
	IEnumerator SnakeAnimation()				// When animator change
	{
		Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
		Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
		
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
		
		Transform target = doorTransform.transform;
		Transform character = GameManager.Instance.currentPlayer.thisTransform;
		character.eulerAngles = targetRotation.eulerAngles + new Vector3(0, 90, 0);
		
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		
		while (!SankeAnimationControl.Instance.isEaten)
		{
			yield return 0;
		}
		
		GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);		// Character idle
		
		CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
		DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
		// Cleared at once so the next OpenDoorWithSnake waits for the door again.
		doorControl.isDoorOpen = false;
		
		StartCoroutine(FallDownAfterSnakeEat(3));
		// The snake object is hidden and returned to the origin for reuse.
		setupObject.SetActive(false);
		setupObject.transform.position = Vector3.zero;
	}
	#endregion
	
	#region PlayerFallInsideDoor
	/// <summary>
	/// The camera first moves from the current stair to snlTargetPosition, and that door opens. The
	/// throw delay grows with playerId: at 60 fps, playerId 1 gives about 1.33 s and playerId 3
	/// about 2 s.
	/// </summary>
	IEnumerator FallDownAfterSnakeEat(float time) 
	{
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3));
		
		OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
		
		yield return new WaitForSeconds(Time.deltaTime * 30);
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
		AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, Time.deltaTime * 20 * GameManager.Instance.currentPlayer.playerId + 1);
		yield return new WaitForSeconds(2f);
		CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
		
		SoundManager.soundInstance.StopBeginOfEnd();
		AnimationController.instance.boyFallParticles.SetActive(false);
		int plyr = GameManager.Instance.currentPlayer.playerId;
		AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);
		AudioController.SetCategoryVolume("Music", 1);
		
		yield return new WaitForSeconds(0.5f);
		AfterSnakeOrLadder();
	}
	#endregion
	
	#region SnakeGrabAnimationHelpers
	/// <summary>
	/// i advances by deltaTime / time each frame. Vector3.Lerp clamps it, so the player ends
	/// exactly on the door position.
	/// </summary>
	IEnumerator GrabPLayerInsideDoorAnimation(float time)
	{
		float i = 0f;
		float rate = 1 / time;
		
		Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
		Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;
		
		Vector3 target = currDor.transform.position;
		Vector3 fromPosition = characterTransform.position;
		
		while (i < 1f)
		{
			i += Time.deltaTime * rate;
			characterTransform.position = Vector3.Lerp(fromPosition, target, i);
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Linear Euler interpolation always turns through the full 200 degrees, e.g. yaw 100 to 300.
	/// </summary>
	IEnumerator RotatePlayer(float time)
	{
		float i = 0f;
		float rate = 1 / time;
		
		Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
		Vector3 targetRotation = characterTransform.eulerAngles + new Vector3(0, 200f, 0);
		Vector3 fromRotation = characterTransform.eulerAngles;
		
		while (i < 1f)
		{
			i += Time.deltaTime * rate;
			characterTransform.eulerAngles = Vector3.Lerp(fromRotation, targetRotation, i);
			yield return 0;
		}
	}
	
	/// <summary>
	/// Slerp follows the shortest arc, with t clamped to 1 on the final step.
	/// </summary>
	IEnumerator RotatePlayerSmoothly(Quaternion fromRotation, Quaternion toRotation, float time)
	{
		float i = 0f;
		float rate = 1 / time;
		
		Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
		
		while (i < 1f)
		{
			i += Time.deltaTime * rate;
			characterTransform.rotation = Quaternion.Slerp(fromRotation, toRotation, i);
			yield return 0;
		}
	}
	
	/// <summary>
	/// The player moves 1% of the flat door direction, e.g. 0.04 units for a door 4 units away.
	/// </summary>
	IEnumerator MovePlayerToSnakeCatchPosition(float time)
	{
		Transform character = GameManager.Instance.currentPlayer.thisTransform;
		Vector3 fromPosition = character.position;

		Vector3 doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform.position;
		Vector3 direction = doorTransform - fromPosition;
		direction = new Vector3(direction.x, 0, direction.z);

		Vector3 targetPosition = character.position + direction * 0.01f;
		float i = 0f;
		float rate = 1 / time;
		while (i < 1f)
		{
			i += Time.deltaTime * rate;
			character.position = Vector3.Lerp(fromPosition, targetPosition, i);
			yield return 0;
		}
	}
	#endregion
	#endregion
	
}
