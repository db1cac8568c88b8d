/*
 * Plays the snake sequence for the current player: music is lowered, the snake setup object is
 * registered with AnimationController, the camera rig is placed by the stair's signage board, the
 * stair door opens, the snake eats the player, and the player is thrown out of the door at
 * snlTargetPosition before the turn ends. Control runs down a chain of coroutines, each starting
 * the next: WaitForGrabe, CameraDoorAnimation, OpenDoorWithSnake, SnakeAnimation,
 * FallDownAfterSnakeEat. They share setupObject, so InitializeSnake must run before GrabPlayer,
 * and they re-read the player, stair and waypoints from GameManager at each step.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BoySnake1 : BaseSnake, ISnake
{
	public FatManTemplate template;
	GameObject fatManGrabParticles;

	#region Initialization
	public override void Awake()
	{
		setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
		base.Awake();

		fatManGrabParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Grab-Particles") as GameObject;
	}

	/// <summary>
	/// A non-null prop that is not a FatManTemplate makes the cast throw. Each call instantiates a
	/// new setup object at the origin and overwrites setupObject.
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
	/// Music drops to 0.2 here and is restored to 1 only at the end of FallDownAfterSnakeEat.
	/// </summary>
	public void GrabPlayer()
	{
		AudioController.SetCategoryVolume("Music", 0.2f);

		StartCoroutine(WaitForGrabe());
	}

	/// <summary>
	/// Destroys the setup object and this component only; the GameObject holding this component
	/// stays.
	/// </summary>
	public void Destroy()
	{
		Destroy(setupObject);
		Destroy(this);
	}

	#region some methods which is used by animation event
	/// <summary>
	/// The stair index is clamped to 1..99, so stair 0 uses waypoint 1. The rig faces the
	/// walk-cycle point with yaw only, then moves 2 units back along its forward and up by a third
	/// of the animator's own up vector.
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
	/// Uses the snake that WaitForGrabe stored in AnimationController. The snake sits 0.2 below the
	/// player, facing along the line from the walk-cycle point to the player.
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
	/// isEaten is cleared so that SnakeAnimation's wait does not end at once on a flag left from an
	/// earlier run. The setup object's first child must carry the Animator.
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
	/// Time is counted only while the current stair is not 0, so on stair 0 the loop keeps
	/// yielding. The snake is shown once after 0.7 s of counted time and the door opens at 1 s,
	/// about 42 and 60 frames at 60 fps.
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
	/// Waits for the door controller's isDoorOpen. The sound delay is 140 times the current frame
	/// time, e.g. about 2.3 s at 60 fps.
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
	/// Turns the player 90 degrees past facing the door and sets the camera mode to None, then
	/// waits until SankeAnimationControl sets isEaten.
	/// </summary>
	IEnumerator SnakeAnimation()				// When animator change
	{
		Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
		Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
		Transform doorPosition = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0];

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
		yield return new WaitForSeconds(1f);
		DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
		// Resetting the flag makes the next OpenDoorWithSnake wait for a fresh open.
		doorControl.isDoorOpen = false;

		StartCoroutine(FallDownAfterSnakeEat(3));
		setupObject.SetActive(false);
		setupObject.transform.position = Vector3.zero;
	}
	#endregion

	#region PlayerFallInsideDoor
	/// <summary>
	/// The player is thrown out after Time.deltaTime × 20 × playerId + 1 seconds; for playerId 2 at
	/// 60 fps that is about 0.0167 × 40 + 1 ≈ 1.67 s.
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
	/// The helpers share one pattern: i grows by deltaTime / time each frame. Lerp clamps i, so the
	/// last step lands exactly on the target.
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
	/// Euler angles are interpolated linearly, so yaw turns the full 200 degrees, e.g. from 30 to
	/// 230, not the shorter 160.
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
	/// The target is entry 2 of differentStairPosParent on the clamped stair, kept at the player's
	/// height and shifted half a unit along the player's right.
	/// </summary>
	IEnumerator MovePlayerToSnakeCatchPosition(float time)
	{
		Transform target = GameManager.Instance.currentPlayer.thisTransform;
		Vector3 fromPosition = target.position;
		Vector3 targetPosition = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].differentStairPosParent[2].position;
		targetPosition.y = target.position.y;
		targetPosition += (GameManager.Instance.currentPlayer.thisTransform.right) / 2;
		float i = 0f;
		float rate = 1 / time;

		while (i < 1f)
		{
			i += Time.deltaTime * rate;
			target.position = Vector3.Lerp(fromPosition, targetPosition, i);
			yield return 0;
		}
	}
	#endregion
	#endregion

}
