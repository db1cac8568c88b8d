/*
 * Plays the pirate sequence for the current player. GrabPlayer lowers the music and starts
 * AnimationHandler, which places the cinematic rig, turns the player, opens the current stair's
 * door and hands that stair's first differentStairPosParent point to the PirateCannon. After the
 * cannon's isFired flag turns true it plays the Hit state, closes the door and starts
 * FallDownAfterCannonFired. That coroutine moves the camera to snlTargetPosition, resets the
 * player there and raises the turn-over event. InitializeSnake must run first, since it creates
 * setupObject and looks up the cannon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PirateSnake : BaseSnake, ISnake
{
    /// <summary>
    /// Looked up on the setup object in InitializeSnake; GetComponent gives null if the Cannon
    /// prefab lacks a PirateCannon.
    /// </summary>
    private PirateCannon cannon;


    public PirateSnake(){
	}
	
    public override void Awake()
    {
	    // The path must be set before base.Awake runs; nothing in this class assigns setupPrefab
	    // itself.
	    setupPrefabName = "SnakeSetup/Pirate/Cannon";
		base.Awake();
      
    }

    public void InitializeSnake(object prop = null)
    {
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity) ;
		cannon = setupObject.GetComponent<PirateCannon>();
    }

	public void GrabPlayer()
	{
        AudioController.SetCategoryVolume("Music", .2f);
		StartCoroutine(AnimationHandler());
	}

	public void Destroy()
    {
		Destroy(setupObject);
		Destroy(this);
	}


	#region Helper Functions
	private void SetCinematicVectorPosition()
	{
		// Same placement as the other snakes: signboard of the current stair clamped to waypoints
		// 1..99, yaw-only facing toward walkCycleVector, then 2 units back and a third of the
		// animator's up vector higher.
		CinematicAnimator.Instance.transform.parent.position =  GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition,1, 99)].signageBoard.position;
		CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform
	        .parent.position).normalized);
		CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
		CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position +
                                                              CinematicAnimator.Instance.transform.parent.forward* -2f+
                                                                    CinematicAnimator.Instance.transform.up / 3f;
	}

	
	private void OpenThisDoor(Animator doorAnimator)
	{
		doorAnimator.enabled = true;
		doorAnimator.SetBool("IsOpen", true);
	}

	void CloseThisDoor(Animator doorAnimator)
	{
		doorAnimator.SetBool("IsOpen", false);
	}
	private void AfterSnakeOrLadder()
	{
		PlayerControl.RaiseTurnOver();
	}

	#endregion

	#region Animations

	private IEnumerator AnimationHandler()
    {
		PlayerControl player = GameManager.Instance.currentPlayer;
		SetCinematicVectorPosition();
		// The player faces away from the stair's middle point: its yaw plus 180, so 30 becomes
		// 210.
		player.thisTransform.eulerAngles =
            player.wayPoints[player.currentStairPosition].middlePoint.eulerAngles + Vector3.up * 180;
		AnimationController.RaiseOnChangeCharcterState(player.playerId, PlayerAnimator.AnimatorState.TurnAround);
		yield return new WaitForSeconds(.5f);
		OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
		             .doorAnimator);
		yield return new WaitForSeconds(.5f);
		AnimationController.RaiseOnChangeCharcterState(player.playerId, PlayerAnimator.AnimatorState.back);
		// GetReady slides the cannon in and fires it by itself; this coroutine only waits for the
		// result.
		cannon.GetReady(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0]);
		// isFired becomes true inside Fire, so the loop ends on the frame the shot starts.
		while (!cannon.isFired)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(.1f);
		AnimationController.RaiseOnChangeCharcterState(player.playerId, PlayerAnimator.AnimatorState.Hit);
		yield return new WaitForSeconds(1.0f);
		 CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
		    .doorAnimator);
		 StartCoroutine(FallDownAfterCannonFired(3));
	}

	
	
	private IEnumerator FallDownAfterCannonFired(float time)
    {
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		yield return new WaitForSeconds(1);
		// Waits until the camera has travelled from the current stair to snlTargetPosition.
		yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3f));
		int plyr = GameManager.Instance.currentPlayer.playerId;
		AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);
		OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
		GameManager.Instance.currentPlayer.SetPositionAtTarget(.5f);
		yield return new WaitForSeconds(Time.deltaTime * 30f);
		// Rebind resets the animator, and zeroing the first child's local position puts the model
		// back on the player's pivot.
		GameManager.Instance.currentPlayer.thisAnimator.Rebind();
		GameManager.Instance.currentPlayer.thisAnimator.transform.GetChild(0).localPosition = Vector3.zero;
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
		yield return new WaitForSeconds(1.0f);
		// IsFallen is set before the target door closes and the turn ends.
		GameManager.Instance.currentPlayer.climbController.IsFallen = true;
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition]
            .doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();
		AnimationController.instance.boyFallParticles.SetActive(false);
		// Restores the music level lowered in GrabPlayer.
		AudioController.SetCategoryVolume("Music", 1.0f);
		yield return new WaitForSeconds(.5f);
		AfterSnakeOrLadder();
	}
	#endregion

}
