/*
 * Runs the hand variant of the snake cutscene: a spawned setup object grabs the current player at
 * a stair door, then the player is moved to their snake target stair and thrown out of its door.
 * GrabPlayer starts a coroutine chain. WaitForGrabe binds setupObject into AnimationController,
 * and CameraDoorAnimation stages the cinematic rig and shows the object. OpenDoorWithSnake opens
 * the door. SnakeAnimation moves the player toward the door and waits for
 * WarriorGirlSankeAnimationControl.Instance.isEaten. FallDownAfterSnakeEat finishes the move,
 * marks the fall and ends the turn. InitializeSnake must run before GrabPlayer because
 * WaitForGrabe reads setupObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class WarriorGirlSnake : BaseSnake, ISnake
{

    public FatManTemplate template;

    private GameObject fatManGrabParticles;

    public override void Awake()
    {
        // The prefab path is set before base.Awake() is called, so it is in place while the base
        // Awake runs.
        setupPrefabName = "SnakeSetup/WarriorGirl/WarriorGirlHand";
        base.Awake();
        // Resources.Load gives null for a missing path, and the as-cast gives null for a
        // non-GameObject asset, so this field can be null.
        fatManGrabParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Grab-Particles") as GameObject;

    }

    /// <summary>
    /// A non-null prop must be a FatManTemplate or the cast throws, while null leaves template
    /// unchanged. Each call spawns a fresh setupPrefab copy at the origin into setupObject.
    /// </summary>
    public void InitializeSnake(object prop = null)
    {
        if (prop != null)
        {
            template = (FatManTemplate)prop;
        }
        setupObject = (GameObject)Instantiate(setupPrefab, new Vector3(0, 0, 0), Quaternion.identity);
    }

    public void GrabPlayer()
    {
        // Music drops to 0.2 here and returns to 1 near the end of FallDownAfterSnakeEat.
        AudioController.SetCategoryVolume("Music", .2f);
        StartCoroutine(WaitForGrabe());
    }
    public void Destroy()
    {
        // Destroys the spawned object, then this component; both take effect at the end of the
        // frame.
        Destroy(setupObject);
        Destroy(this);
    }

    /// <summary>
    /// The stair index is clamped to 1..99, so stair 0 anchors the rig at waypoint 1's signage
    /// board. The rig turns toward walkCycleVector with yaw only, then steps 2 units back and a
    /// third of the child's up vector upward.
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
        // The Animator is enabled first, because a disabled Animator would not play the IsOpen
        // transition.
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
    /// <summary>
    /// Sets the snake 0.2 units below the player, yaw-aligned with the direction from
    /// walkCycleVector to the player, and starts IsEating.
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
        // These two end-of-frame waits put the binding below two frames after GrabPlayer.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (SankeAnimationControl.Instance)
        {
            SankeAnimationControl.Instance.isEaten = false;


        }
        AnimationController.instance.snake = setupObject;
        // setupObject's first child must carry the Animator, or GetChild(0) fails.
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();

        StartCoroutine("CameraDoorAnimation", 2);
    }
    IEnumerator CameraDoorAnimation(float time)
    {
        float timeRate = 0;
        bool isSnakeEat = false;

        SetCinematicVectorPosition();
        while (timeRate < 1f)
        {
            // Counted time grows only while the player is off stair 0. The object appears once
            // past 0.7 seconds, and the door sequence starts after 1 second.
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
        // Polls the stair's DorrAnimationController until isDoorOpen is true; SnakeAnimation
        // resets the flag later.
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        while (!doorControl.isDoorOpen)
        {

            yield return 0;
        }

        StartCoroutine("SnakeAnimation");
        SnakeEntry();
        // 140 frame times measured now: about 2.33 seconds at 60 fps, so the delay depends on
        // frame rate.
        yield return new WaitForSeconds(140f * Time.deltaTime);
        SoundManager.soundInstance.PlayBeginOfEnd();
        yield return 0;
    }
    IEnumerator SnakeAnimation()
    {

        Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
        Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
        Transform doorPosition = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0];
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        Transform target = doorTransform.transform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        // The player faces the door plus a 90-degree yaw offset. MovePlayerTowardsDoor must finish
        // its 0.5 seconds before the camera mode is switched off.
        character.eulerAngles = targetRotation.eulerAngles + new Vector3(0, 90, 0);
        yield return StartCoroutine(MovePlayerTowardsDoor(.5f));
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;



        // Waits for the hand control's isEaten, which its EndAnimation or EndDragBoyInDoor sets.
        // WarriorGirlSankeAnimationControl.Instance must exist by this point.
        while (!WarriorGirlSankeAnimationControl.Instance.isEaten)
        {

            yield return 0;
        }

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        // Resetting isDoorOpen makes the next door opening on this stair be awaited again.
        doorControl.isDoorOpen = false;

        // The fall runs in parallel, so the setup object is hidden and moved to the origin in this
        // same frame.
        StartCoroutine(FallDownAfterSnakeEat(3f));

        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;



    }
    IEnumerator FallDownAfterSnakeEat(float time)
    {
        // One second passes before the camera leaves the current stair; the camera move then takes
        // 3 seconds and must complete before anything below runs.
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3f));

        int plyr = GameManager.Instance.currentPlayer.playerId;
        // The player is set to idle before the target door opens, and again after the final
        // half-second pause.
        AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);

        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        // About 0.5 seconds at 60 fps, since it is 30 times the frame time sampled here.
        yield return new WaitForSeconds(Time.deltaTime * 30);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The value passed is frame time × 20 × playerId + 1; at 60 fps, player 3 gets about
        // 0.0167 × 60 + 1 ≈ 2.
        AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, (Time.deltaTime * 20) * GameManager.Instance.currentPlayer.playerId + 1);

        yield return new WaitForSeconds(2f);
        // The climb controller is flagged as fallen only after the 2-second wait that follows the
        // throw.
        GameManager.Instance.currentPlayer.climbController.IsFallen = true;

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();
        AnimationController.instance.boyFallParticles.SetActive(false);
        AudioController.SetCategoryVolume("Music", 1f);
        yield return new WaitForSeconds(.5f);
        AnimationController.RaiseOnChangeCharcterState(plyr, PlayerAnimator.AnimatorState.idle);

        AfterSnakeOrLadder();
    }
    /// <summary>
    /// Straight-line move to the current stair's door. Vector3.Lerp clamps i, so the final frame
    /// lands exactly on the door even when i passes 1.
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
    /// Adds 200 degrees of yaw by interpolating each Euler component, which follows raw angle
    /// values rather than the shortest turn.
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
    /// Slerp clamps the factor, so the final frame equals toRotation.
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
    IEnumerator MovePlayerToSnakeCatchPosition(float time)
    {
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = character.position;
        // The goal is the third marker under the clamped stair's differentStairPosParent, so that
        // list needs at least three entries. The goal is kept at the player's height and shifted
        // half a unit along the player's unit-length right vector.
        Transform path = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].differentStairPosParent[2];
        Vector3 target = path.position;
        target.y = character.position.y;
        target += GameManager.Instance.currentPlayer.thisTransform.right / 2;
        float i = 0;
        float rate = 1 / time;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            character.position = Vector3.Lerp(fromPosition, target, i);
            yield return 0;
        }
    }
    IEnumerator MovePlayerTowardsDoor(float time)
    {
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = character.position;
        Transform doorPosition = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0];
        // Unlike the catch move, this uses the full 3D offset, so height changes too. The player
        // covers 70% of it: a marker 10 units away yields a 7-unit move over time seconds.
        Vector3 direction = doorPosition.position - fromPosition;

        Vector3 targetPosition = fromPosition + direction * 0.7f;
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
