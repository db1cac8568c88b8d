/*
 * Plays the default snake encounter, with support for skipping its animation. GrabPlayer clears
 * the skip flags and binds and enables the setup object's Animator. Then WaitForGrabe,
 * CameraDoorAnimation, OpenDoorWithSnake, SnakeAnimation and FallDownAfterSnakeEat run in turn,
 * each starting the next. Every wait also checks isSkipAnimation, so setting it elsewhere cuts the
 * remaining stages short and places the player at the target directly. AfterSnakeOrLadder restores
 * the game speed, destroys the setup object, and then either raises turn over or leaves the turn
 * to a magical chest, so InitializeSnake must run again before the next grab.
 */
using UnityEngine;
using System.Collections;

public class DefaultSnake : BaseSnake, ISnake {
    
	public DefaultSnake() {
        
    }

	override public void Awake() {
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();
    }

    /// <summary>
    /// param is not read. Each call replaces setupObject with a new instance at the origin.
    /// </summary>
    public void InitializeSnake(object param = null)
    {
        setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
    }

    public void GrabPlayer()
    {
        // Both skip flags are cleared first so a skip from an earlier encounter does not cut this
        // one short.
        isSkipAnimation = false;
        CinematicAnimator.Instance.isSkipped = false;
        AnimationController.instance.snake = setupObject; 
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
        AnimationController.instance.snakeAnimator.enabled = true;
        StartCoroutine(WaitForGrabe());
    }

    public void Destroy()
    {
        // Only the component is destroyed here; the setup object is destroyed in
        // AfterSnakeOrLadder.
        Destroy(this);
    }

    void SetCinematicVectorPosition()
    {
        // The upper clamp is totalGameplayStair - 1, which keeps the index inside the playable
        // stairs; stair 0 maps to 1.
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, GlobalProperties.totalGameplayStair - 1)].signageBoard.position;
        CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform.parent.position).normalized);
        CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
        CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position + CinematicAnimator.Instance.transform.parent.forward * -2 + CinematicAnimator.Instance.transform.up /3;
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
        // Sets Time.timeScale back to the speed chosen by currentGameSpeedIndex.
        Time.timeScale = GameManager.Instance.gameSpeeds[GameManager.Instance.currentGameSpeedIndex];
        AnimationController.instance.snakeAnimator.enabled = false;

        isSkipAnimation = false;
        // When CheckForMagicalChest returns true the turn is not ended here; otherwise turn over
        // is raised.
        if (GameManager.Instance.currentPlayer.CheckForMagicalChest(GameManager.Instance.currentPlayer.currentStairPosition, false)) { }
        else
            PlayerControl.RaiseTurnOver();

        // Once the setup object is destroyed and unused assets are unloaded, the next encounter
        // needs a new InitializeSnake call.
        if (setupObject != null)
        {
            Destroy(setupObject);
            Resources.UnloadUnusedAssets();
        }
    }

    IEnumerator WaitForGrabe()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
            if (SankeAnimationControl.Instance)
                SankeAnimationControl.Instance.isEaten = false;
            StartCoroutine("CameraDoorAnimation", 2);
        
    }

    IEnumerator CameraDoorAnimation(float time)
    {
        float timeRate = 0f;
        bool isSnakeEat = false;
        SetCinematicVectorPosition();
        CinematicAnimator.Instance.StartSnakeCinematics();

        // Same one-second reveal as the other snakes, except that this one also starts the snake
        // cinematics and switches the camera to SnakeScene when the setup object appears at 0.7 s.
        // A skip ends the loop at once.
        while (timeRate < 1f && !isSkipAnimation)
        {

			if (GameManager.Instance.currentPlayer.currentStairPosition != 0)
			{
				timeRate += Time.deltaTime;


            if (timeRate > 0.7f && !isSnakeEat)
            {
                setupObject.SetActive(true);
                isSnakeEat = true;
                CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.SnakeScene;
                }
             }
            yield return 0;
        }
        StartCoroutine(OpenDoorWithSnake());
    }

    IEnumerator OpenDoorWithSnake()
    {
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        // A skip stops the wait for the door, but SnakeAnimation is still started so the cleanup
        // path runs.
        while (!doorControl.isDoorOpen && !isSkipAnimation)
        {
            yield return 0;
        }

        StartCoroutine("SnakeAnimation");
        if (!isSkipAnimation)
        {
            // About 140 frames at the current deltaTime. The sound is not started if a skip
            // happened during the wait.
            yield return new WaitForSeconds(140 * Time.deltaTime);
            if (!isSkipAnimation)
                SoundManager.soundInstance.PlayBeginOfEnd();
        }
        yield return 0;
    }

    IEnumerator SnakeAnimation()
    {
        // Waits for the eating signal or a skip, then closes the door, stops the eating animation
        // and resets isDoorOpen for the next door wait.
        while (!SankeAnimationControl.Instance.isEaten && !isSkipAnimation)
        {
            yield return 0;
        }

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);

        AnimationController.instance.snakeAnimator.SetBool("IsEating",false);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        doorControl.isDoorOpen = false;

        StartCoroutine(FallDownAfterSnakeEat(3.0f));
        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;
    }

    IEnumerator FallDownAfterSnakeEat(float time)
    {
        // Each step is checked on its own, so a skip set during the camera move or the 30-frame
        // wait still reaches the skip branch below.
        if (!isSkipAnimation)
        {
            yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 4));
        }
        if (!isSkipAnimation)
        {
            OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);

        }

        if (!isSkipAnimation)
        {
            yield return new WaitForSeconds(Time.deltaTime * 30);
        }
        if (!isSkipAnimation)
        {
            CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
            AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, Time.deltaTime * 20 * GameManager.Instance.currentPlayer.playerId + 1.0f);
        }
        else
        {
            // Skip branch: the player is placed at the target through SetPositionAtTarget(2.0f),
            // and the camera goes to SkipAnimMode instead of the throw.
            GameManager.Instance.currentPlayer.SetPositionAtTarget(2.0f);
            CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.SkipAnimMode;
        }

        // Both branches then wait 2 s, close the destination door, stop the sound and return the
        // player to idle.
        yield return new WaitForSeconds(2);

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();

        AnimationController.instance.boyFallParticles.SetActive(false);
        int plyr = GameManager.Instance.currentPlayer.playerId;
        AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);

        yield return new WaitForSeconds(0.5f);

        AfterSnakeOrLadder();
    }



}
