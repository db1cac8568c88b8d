/*
 * Plays a snake cutscene in which a spawned setup object swallows the current player behind a
 * stair door, after which the player is dropped at their snake target stair. GrabPlayer starts a
 * chain of coroutines, each starting the next. WaitForGrabe binds setupObject into
 * AnimationController. CameraDoorAnimation stages the cinematic rig and shows the object.
 * OpenDoorWithSnake opens the door. SnakeAnimation waits for
 * SankeAnimationControl.Instance.isEaten. FallDownAfterSnakeEat moves the camera, throws the
 * player out of the target door and ends the turn. InitializeSnake must run before GrabPlayer
 * because WaitForGrabe reads setupObject, and every step reads GameManager.Instance.currentPlayer
 * at the moment it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class SlimGirlSnake : BaseSnake, ISnake {

    public FatManTemplate template;

    private GameObject fatManGrabParticles;

    public override void Awake()
    {
        // The prefab path is assigned before base.Awake() is called, so the value is already in
        // place while the base Awake runs.
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();
        // Resources.Load returns null for a missing path, and the as-cast also gives null when the
        // asset is not a GameObject, so this field can end up null.
        fatManGrabParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Grab-Particles") as GameObject;

    }

    /// <summary>
    /// A non-null prop must be a FatManTemplate or the cast throws InvalidCastException, while a
    /// null prop leaves template as it was. Each call instantiates a new copy of setupPrefab at the
    /// world origin and stores it in setupObject.
    /// </summary>
    public void InitializeSnake(object prop = null)
    {
        if (prop != null)
        {
            template = (FatManTemplate)prop;
        }
        setupObject = (GameObject)Instantiate(setupPrefab, new Vector3(0, 0, 0), Quaternion.identity);
    }

    /// <summary>
    /// Ducks the Music category to 0.2 for the cutscene. FallDownAfterSnakeEat restores it to 1
    /// just before the turn ends.
    /// </summary>
    public void GrabPlayer()
    {
        AudioController.SetCategoryVolume("Music", .2f);
        StartCoroutine(WaitForGrabe());
    }
    /// <summary>
    /// Removes the spawned setup object first, then this component. Unity carries out both
    /// destructions at the end of the current frame.
    /// </summary>
    public void Destroy()
    {
        Destroy(setupObject);
        Destroy(this);
    }
    /// <summary>
    /// Places the parent of the CinematicAnimator rig near the current stair's signage board,
    /// clamping the stair index to 1..99 so that stair 0 uses waypoint 1. The rig is turned toward
    /// walkCycleVector and reduced to yaw only. It is then pulled 2 units back along its new
    /// forward and raised by a third of the child transform's up vector. Example: a board at
    /// (0,0,0), the rig facing +Z and child up equal to world up give (0, 0.33, -2).
    /// </summary>
    void SetCinematicVectorPosition()
    {
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].signageBoard.position;
        CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform.parent.position).normalized);
        CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
        CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position + CinematicAnimator.Instance.transform.parent.forward * -2 + CinematicAnimator.Instance.transform.up / 3;
    }
    /// <summary>
    /// The Animator is enabled before IsOpen is set, because a disabled Animator does not update
    /// and would not play the opening transition.
    /// </summary>
    void OpenThisDoor(Animator doorAnimator)
    {
        doorAnimator.enabled = true;
        doorAnimator.SetBool("IsOpen", true);
    }
    /// <summary>
    /// Only clears IsOpen; the Animator stays enabled.
    /// </summary>
    void CloseThisDoor(Animator doorAnimator)
    {

        doorAnimator.SetBool("IsOpen", false);
    }
    /// <summary>
    /// Raises the turn-over event; this is the last call of FallDownAfterSnakeEat.
    /// </summary>
    void AfterSnakeOrLadder()
    {
        PlayerControl.RaiseTurnOver();
    }
    /// <summary>
    /// Puts the snake (setupObject, as bound in WaitForGrabe) 0.2 units below the current player.
    /// It faces along the direction from walkCycleVector to the player, with pitch and roll
    /// dropped, and then starts its IsEating animation.
    /// </summary>
    void SnakeEntry()
    {
        Vector3 show = GameManager.Instance.currentPlayer.thisTransform.position;
        show.y -= .2f;
        AnimationController.instance.snake.transform.position = show;
        AnimationController.instance.snake.transform.rotation = Quaternion.LookRotation(GameManager.Instance.currentPlayer.thisTransform.position - CameraScenematic.instance.walkCycleVector.position);
        AnimationController.instance.snake.transform.eulerAngles = new Vector3(0, AnimationController.instance.snake.transform.eulerAngles.y, 0);
        AnimationController.instance.snakeAnimator.SetBool("IsEating", true);
    }
    IEnumerator WaitForGrabe()
    {
        // The two end-of-frame waits delay the binding below by two frames after GrabPlayer.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (SankeAnimationControl.Instance)
        {
            SankeAnimationControl.Instance.isEaten = false;

        }
        // The snake Animator comes from the first child of setupObject, so the prefab needs at
        // least one child carrying an Animator, or GetChild(0) fails.
        AnimationController.instance.snake = setupObject;
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();

        // Started by method name, so it can also be stopped with StopCoroutine using that name.
        StartCoroutine("CameraDoorAnimation", 2);
    }
    IEnumerator CameraDoorAnimation(float time)
    {
        float timeRate = 0;
        bool isSnakeEat = false;

        SetCinematicVectorPosition();
        // timeRate advances by frame time only while the current player is off stair 0, so the
        // sequence stalls on stair 0. The setup object is shown once, on the first frame past 0.7
        // counted seconds, and the door opens after 1 counted second.
        while (timeRate < 1f)
        {
            if (GameManager.Instance.currentPlayer.currentStairPosition != 0)
            {
                
                timeRate += Time.deltaTime;
                if (timeRate > .7f && !isSnakeEat)
                {
                    setupObject.SetActive(true);
                    isSnakeEat = true;
                }
            }

            yield return 0;
        }
        StartCoroutine(OpenDoorWithSnake());
    }
    IEnumerator OpenDoorWithSnake()
    {
        // Opens the current stair's door, then polls its DorrAnimationController every frame until
        // isDoorOpen turns true. SnakeAnimation sets that flag back to false afterwards.
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        while (!doorControl.isDoorOpen)
        {

            yield return 0;
        }

        // SnakeAnimation is started before SnakeEntry places the snake, and both happen in the
        // same frame.
        StartCoroutine("SnakeAnimation");
        SnakeEntry();
        // The wait is 140 times the frame time sampled here, so its length follows frame rate: at
        // 60 fps it is about 2.33 seconds.
        yield return new WaitForSeconds(140f * Time.deltaTime);
        SoundManager.soundInstance.PlayBeginOfEnd();
        yield return 0;
    }
    IEnumerator SnakeAnimation()
    {

        Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
        Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
        // The player switches to the back animator state and is turned to face the door, offset by
        // 90 degrees of yaw.
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        Transform target = doorTransform.transform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        character.eulerAngles = targetRotation.eulerAngles + new Vector3(0, 90, 0);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;



        // Blocks until SankeAnimationControl.Instance reports isEaten. WaitForGrabe set that flag
        // to false at the start of the sequence if the instance existed then.
        while (!SankeAnimationControl.Instance.isEaten)
        {

            yield return 0;
        }
        Debug.Log("YESSS------------------------------");
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        // Clearing isDoorOpen makes a later OpenDoorWithSnake on this stair wait for the door to
        // open again.
        doorControl.isDoorOpen = false;

        // The fall runs as its own coroutine, so the two lines below execute in this same frame:
        // the setup object is hidden and parked at the origin as the camera starts moving.
        StartCoroutine(FallDownAfterSnakeEat(3f));

        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;



    }
    IEnumerator FallDownAfterSnakeEat(float time)
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        // The camera move from the current stair to snlTargetPosition, lasting 3 seconds, must
        // finish before the target stair's door opens.
        yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3f));

        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        // Waits 30 frames' worth of time, measured at this frame: about 0.5 seconds at 60 fps.
        yield return new WaitForSeconds(Time.deltaTime * 30);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The second argument is frame time × 20 × playerId + 1. At 60 fps, player 2 gets about
        // 0.0167 × 20 × 2 + 1 ≈ 1.67, so higher ids get larger values.
        AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, (Time.deltaTime * 20) * GameManager.Instance.currentPlayer.playerId + 1);

        yield return new WaitForSeconds(2f);
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();
        AnimationController.instance.boyFallParticles.SetActive(false);
        int plyr = GameManager.Instance.currentPlayer.playerId;
        AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);
        AudioController.SetCategoryVolume("Music", 1f);
        // A half-second pause before the turn is handed back.
        yield return new WaitForSeconds(.5f);
        AfterSnakeOrLadder();
    }
    /// <summary>
    /// Moves the player in a straight line to the current stair's door over time seconds. i can
    /// pass 1 on the last frame, but Vector3.Lerp clamps it, so the player ends exactly on the door
    /// position. A time of 0 makes the move finish in one frame.
    /// </summary>
    IEnumerator GrabPLayerInsideDoorAnimation(float time)
    {
        float i = 0;
        float rate = 1 / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;
        Vector3 target = currDor.transform.position;
        Vector3 fromPosition = characterTransform.position;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            characterTransform.position = Vector3.Lerp(fromPosition, target, i);
            yield return 0;
        }

    }
    /// <summary>
    /// Adds 200 degrees of yaw by interpolating Euler angles component by component, so the turn
    /// follows the raw angle values rather than the shortest rotation.
    /// </summary>
    IEnumerator RotatePlayer(float time)
    {
        float i = 0;
        float rate = 1 / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 targetRotation = characterTransform.eulerAngles + new Vector3(0, 200, 0);
        Vector3 fromRotation = characterTransform.eulerAngles;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            characterTransform.eulerAngles = Vector3.Lerp(fromRotation, targetRotation, i);
            yield return 0;
        }
    }
    /// <summary>
    /// Quaternion.Slerp clamps the factor, so the final frame lands exactly on toRotation.
    /// </summary>
    IEnumerator RotatePlayerSmoothly(Quaternion fromRotation, Quaternion toRotation, float time)
    {
        float i = 0;
        float rate = 1 / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            characterTransform.rotation = Quaternion.Slerp(fromRotation, toRotation, i);
            yield return 0;
        }
    }
    /// <summary>
    /// Moves the player only 1% of the horizontal distance toward the door: a door 5 units away
    /// gives a 0.05-unit step spread over time seconds.
    /// </summary>
    IEnumerator MovePlayerToSnakeCatchPosition(float time)
    {
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = character.position;
        Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
        Vector3 direction = doorTransform.position - fromPosition;
        direction = new Vector3(direction.x, 0, direction.z);
        Vector3 targetPosition = character.position + direction * .01f;
        float i = 0;
        float rate = 1 / time;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            character.position = Vector3.Lerp(fromPosition, targetPosition, i);
            yield return 0;
        }
    }
}
