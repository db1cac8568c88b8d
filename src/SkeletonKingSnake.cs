/*
 * Plays the skeleton king sequence for the current player through a coroutine chain. GrabPlayer
 * lowers the music, WaitForGrabe hands setupObject and its child Animator to AnimationController,
 * and CameraDoorAnimation reveals the setup after 0.7 counted seconds. OpenDoorWithSnake then
 * opens the current stair's door and starts SnakeAnimation, and SnakeEntry places the snake at the
 * player's feet with IsEating set. SnakeAnimation holds until SankeAnimationControl reports
 * isEaten, then closes the door and starts FallDownAfterSnakeEat, which moves the camera to
 * snlTargetPosition, throws the player out there and ends the turn. InitializeSnake must run
 * before GrabPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonKingSnake : BaseSnake, ISnake
{
    public FatManTemplate template;

    /// <summary>
    /// Loaded in Awake; nothing else in this class reads it.
    /// </summary>
    private GameObject fatManGrabParticles;

    public SkeletonKingSnake()
    {
    }

    public override void Awake()
    {
        // Must be assigned before base.Awake runs; InitializeSnake instantiates setupPrefab, which
        // this class never sets itself.
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();
        fatManGrabParticles =
            Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Grab-Particles") as GameObject;
    }

    public void InitializeSnake(object prop = null)
    {
        // A null prop keeps the current template; a non-FatManTemplate object makes the cast throw
        // InvalidCastException.
        if (prop != null) template = (FatManTemplate) prop;
        // setupObject feeds WaitForGrabe, CameraDoorAnimation and SnakeAnimation, so this has to
        // run before GrabPlayer.
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
    }


    public void GrabPlayer()
    {
        // Music goes to 0.2 here and back to 1.0 near the end of FallDownAfterSnakeEat.
        AudioController.SetCategoryVolume("Music", .2f);
        StartCoroutine(WaitForGrabe());
    }


    public void Destroy()
    {
        // Calls the inherited one-argument Object.Destroy: the setup first, then this component.
        Destroy(setupObject);
        Destroy(this);
    }


    private void SetCinematicVectorPosition()
    {
        // Signboard of the current stair, index clamped to 1..99, so stair 0 uses waypoint 1.
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer
            .wayPoints[
                Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1,
                    99)].signageBoard.position;
        CinematicAnimator.Instance.transform.parent.rotation =
            Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position -
                                    CinematicAnimator.Instance.transform
                                        .parent.position).normalized);
        // Keeps only the yaw, so the rig stays level after aiming at walkCycleVector.
        CinematicAnimator.Instance.transform.parent.eulerAngles =
            new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
        // 2 units behind the facing and a third of the animator's up vector higher.
        CinematicAnimator.Instance.transform.parent.position =
            CinematicAnimator.Instance.transform.parent.position +
            CinematicAnimator.Instance.transform.parent.forward * -2f +
            CinematicAnimator.Instance.transform.up /
            3f;
    }


    private void OpenThisDoor(Animator doorAnimator)
    {
        // Enabling first lets a door with a switched-off animator still animate when IsOpen turns
        // true.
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

    private void SnakeEntry()
    {
        Vector3 pos = GameManager.Instance.currentPlayer.thisTransform.position;
        // The snake sits 0.2 units below the player's position.
        pos.y -= .2f;
        AnimationController.instance.snake.transform.position = pos;


        // Faces the snake along the line from walkCycleVector to the player, so it points the same
        // way the camera looks at the player.
        AnimationController.instance.snake.transform.rotation = Quaternion.LookRotation(
            GameManager.Instance.currentPlayer.thisTransform.position -
            CameraScenematic.instance.walkCycleVector.position);

        // Only the yaw is kept, so the snake stays upright whatever the height difference.
        AnimationController.instance.snake.transform
                .eulerAngles =
            new Vector3(0f, AnimationController.instance.snake.transform.eulerAngles.y, 0f);

        // Relies on WaitForGrabe having set snake and snakeAnimator on AnimationController
        // beforehand.
        AnimationController.instance.snakeAnimator.SetBool("IsEating", true);
    }


    #region Animations



    private IEnumerator WaitForGrabe()
    {
        // Two end-of-frame waits pass before the shared AnimationController fields are
        // overwritten.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Clears isEaten so the wait in SnakeAnimation needs a fresh signal; skipped when no
        // instance exists.
        if (SankeAnimationControl.Instance) SankeAnimationControl.Instance.isEaten = false;
        AnimationController.instance.snake = setupObject;
        // The Animator must be on the first child of setupObject; GetChild throws on a setup with
        // no children.
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
        StartCoroutine("CameraDoorAnimation", 2);
    }

    private IEnumerator CameraDoorAnimation(float time)
    {
        float timeRate = 0;
        bool isSnakeEat = false;
        SetCinematicVectorPosition();
        // here we must show snake as easy as we can
        while (timeRate < 1)
        {
            // Time counts only while the player is off stair 0, so the reveal stalls at stair 0.
            if (GameManager.Instance.currentPlayer.currentStairPosition != 0)
            {
                timeRate += Time.deltaTime;
                // The setup is activated once, on the first frame past 0.7 counted seconds; the
                // loop finishes at 1 second.
                if (timeRate > .7 && isSnakeEat == false)
                {
                    setupObject.SetActive(true);
                    isSnakeEat = true;
                }
            }

            yield return 0;
        }

        StartCoroutine(OpenDoorWithSnake());
    }

    private IEnumerator OpenDoorWithSnake() // open the door and launch the snake animation at same time
    {
        // Opens the door, then polls its DorrAnimationController every frame until isDoorOpen is
        // true.
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator);
        DorrAnimationController doorControl =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .thisDoorAnimation;
        while (!doorControl.isDoorOpen)
            yield return 0;

        // SnakeAnimation runs up to its first yield, turning the player and setting camera mode
        // None, before SnakeEntry below places the snake.
        StartCoroutine("SnakeAnimation");
        SnakeEntry();
        // Scales with this frame's deltaTime: about 2.3 seconds at 60 fps, 4.7 at 30 fps.
        yield return new WaitForSeconds(140f * Time.deltaTime);
        SoundManager.soundInstance.PlayBeginOfEnd();
        yield return 0;
    }

    /// <summary>
    /// snake animation
    /// 1. snake comes out
    /// 2. player get in its mouth
    /// 3. door will close
    /// </summary>
    private IEnumerator SnakeAnimation()
    {
        Transform doorTransform =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .doorAnimator.transform;
        Quaternion targetRotation =
            Quaternion.LookRotation(doorTransform.position -
                                    GameManager.Instance.currentPlayer.thisTransform.position
            );
        // start snake animation
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        Transform target = doorTransform.transform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        // The player is set in one step to 90 degrees of yaw past the door direction, e.g. a door
        // at yaw 0 gives yaw 90.
        character.eulerAngles = targetRotation.eulerAngles + new Vector3(0, 90, 0);


        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;

        // Holds until SankeAnimationControl sets isEaten again after WaitForGrabe cleared it;
        // there is no timeout, so the chain waits here as long as that flag stays false.
        while (!SankeAnimationControl.Instance.isEaten)
            yield return 0;
        Debug.Log("YESSS------------------------------");

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);

        // close door
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator);
        DorrAnimationController doorControl =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .thisDoorAnimation;
        // Clearing the flag makes any later OpenDoorWithSnake on this door wait for a fresh open
        // signal.
        doorControl.isDoorOpen = false;
        // snake animation 
        StartCoroutine(FallDownAfterSnakeEat(3f));
        // FallDownAfterSnakeEat has already run to its first yield before the setup is hidden and
        // returned to the origin.
        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;
    }

    /// <summary>
    /// By using Lerping smoothly player will slide down to its destination
    /// getting the position and destination
    /// playing the animation to slide down
    /// the slide animation will be back layer
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator FallDownAfterSnakeEat(float time)
    {
        // Camera mode None while MoveFromToStairs moves the camera to snlTargetPosition; the yield
        // waits for it to finish.
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        // start lerping between player and CinematicCamera

        yield return StartCoroutine(
            CameraScenematic.instance.MoveFromToStairs(
                GameManager.Instance.currentPlayer.currentStairPosition,
                GameManager.Instance.currentPlayer.snlTargetPosition, true, 3f));
        //after lerping the camera is on top of the door now
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition]
            .doorAnimator);
        // About 0.5 seconds at 60 fps, since the pause is 30 frame-lengths of this frame.
        yield return new WaitForSeconds(Time.deltaTime * 30f);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The second argument grows with player id: at 60 fps player 0 gets 1.0, player 2 about
        // 1.67.
        AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId,
            Time.deltaTime * 20f * GameManager.Instance.currentPlayer.playerId + 1f);
        //play off sound and destroy particles
        yield return new WaitForSeconds(2f);

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition]
            .doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();
        AnimationController.instance.boyFallParticles.SetActive(false);
        int plyr = GameManager.Instance.currentPlayer.playerId;
        AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);
        AudioController.SetCategoryVolume("Music", 1.0f);
        yield return new WaitForSeconds(.5f);
        // The turn ends only after the target door closes, the sound stops and the player is idle.
        AfterSnakeOrLadder();
    }


    /// <summary>
    /// this grabplayer will move the player toard currentDoor animator
    /// this movement is kind of lerp
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator GrabPLayerInsideDoorAnimation(float time)
    {
        float i = 0.0f;
        // i reaches 1 after about time seconds; Lerp clamps t, so the player ends exactly on the
        // door pivot.
        float rate = 1.0f / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;
        Vector3 target = currDor.transform.position;
        Vector3 fromPosition = characterTransform.position;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterTransform.position = Vector3.Lerp(fromPosition, target, i);
            yield return 0;
        }
    }


    /// <summary>
    /// This Rotate player will rotate the player toard the snake mouth in a way that player
    /// seem to be goint in mouth of snake
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator RotatePlayer(float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        // Adds 200 degrees of yaw; a numeric Euler lerp sweeps all 200 degrees instead of the
        // shorter 160.
        Vector3 targetRotation = characterTransform.eulerAngles + new Vector3(0, 200f, 0);
        Vector3 fromRotation = characterTransform.eulerAngles;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterTransform.eulerAngles = Vector3.Lerp(fromRotation, targetRotation, i);
            yield return 0;
        }
    }


    /// <summary>
    /// when this function called to smoothly rotates 
    /// @Params fromRotation : player's rotation, toRotation : rotation towards snake's mouth, time:Time in which player
    /// will rotation
    /// </summary>
    /// <param name="fromRotation">from rotation.</param>
    /// <param name="toRotation">to rotation.</param>
    /// <param name="time">Time.</param>
    private IEnumerator RotatePlayerSmoothly(Quaternion fromRotation, Quaternion toRotation, float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // Slerp clamps t, so the last frame lands on toRotation even if i passes 1.
            characterTransform.rotation = Quaternion.Slerp(fromRotation, toRotation, i);
            yield return 0;
        }
    }

    #endregion

    /// <summary>
    /// this function is  only for snake one case id+sample snake fallback will not work and state machine used by fatMan
    /// will be changed bt default snake
    /// It will damage to default behaviour
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator MovePlayerToSnakeCatchPosition(float time)
    {
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = character.position;
        Vector3 doorTransform = GameManager.Instance.currentPlayer.wayPoints[
                GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator.transform.position;
        Vector3 direction = doorTransform - fromPosition;
        // Height is dropped so the move stays horizontal.
        direction = new Vector3(direction.x, 0, direction.z);
        // The target is only 1% of the flat distance: a door 4 units away gives a step of 0.04
        // units, spread over time seconds.
        Vector3 targetPosition = character.position + direction * .01f;
        float i = 0.0f;
        float rate = 1.0f / time;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            character.position = Vector3.Lerp(fromPosition, targetPosition, i);
            yield return 0;
        }
    }
}
