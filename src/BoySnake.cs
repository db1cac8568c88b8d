/*
 * Plays a snake encounter in which the current player is carried from one stair's door to another.
 * GrabPlayer lowers the music and starts a chain of coroutines, each starting the next.
 * WaitForGrabe binds the setup object to AnimationController, CameraDoorAnimation reveals it, and
 * OpenDoorWithSnake opens the stair's door. SnakeAnimation then waits for SankeAnimationControl to
 * report the player eaten, and FallDownAfterSnakeEat moves the camera to snlTargetPosition, throws
 * the player out there and ends the turn. InitializeSnake must run first, since every stage uses
 * setupObject, and the stages share state through GameManager.Instance.currentPlayer, its
 * wayPoints' door animators and the DorrAnimationController.isDoorOpen flag.
 */
using UnityEngine;
using System.Collections;

public class BoySnake : BaseSnake, ISnake {
    /// <summary>
    /// Replaced by InitializeSnake only when it is given a non-null value; otherwise it keeps
    /// whatever it already held.
    /// </summary>
    public FatManTemplate template;
    private GameObject fatManGrabParticles;

	public BoySnake() {
	}

	/// <summary>
	/// The prefab path is assigned before base.Awake runs, so it is already in place for whatever
	/// base.Awake does with it.
	/// </summary>
	override public void Awake() {
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();
        fatManGrabParticles = Resources.Load("LaddersSetup/AllCharacters/FatMan/Fat-Man-Grab-Particles") as GameObject;
    }

    /// <summary>
    /// A non-null prop must be a FatManTemplate or the cast throws InvalidCastException. Each call
    /// instantiates a fresh setup object at the origin and overwrites setupObject.
    /// </summary>
    public void InitializeSnake(object prop = null)
    {
        if (prop != null)
        {
            template = (FatManTemplate)prop;
        }
        setupObject = (GameObject)Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
    }

    public void GrabPlayer()
    {
        // Music is dropped to 0.2 here and raised back to 1 only near the end of
        // FallDownAfterSnakeEat.
        AudioController.SetCategoryVolume("Music", 0.2f);
        StartCoroutine(WaitForGrabe());
    }

    public void Destroy()
    {
        // The one-argument Destroy calls resolve to UnityEngine.Object.Destroy, because this
        // parameterless method cannot take an argument. Removal happens at the end of the frame,
        // and coroutines running on this component stop with it.
        Destroy(setupObject);
        Destroy(this);
    }

    void SetCinematicVectorPosition()
    {
        // Stair index is clamped into 1..99, so stair 0 uses waypoint 1. The rig's parent is
        // placed at that signage board, faced toward walkCycleVector, reduced to yaw only, then
        // moved 2 units back along its forward and up by a third of CinematicAnimator's own up
        // vector; with forward (0,0,1) and up (0,1,0) the offset is (0, 0.33, -2).
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].signageBoard.position;
        CinematicAnimator.Instance.transform.parent.rotation = Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position - CinematicAnimator.Instance.transform.parent.position).normalized);
        CinematicAnimator.Instance.transform.parent.eulerAngles = new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
        CinematicAnimator.Instance.transform.parent.position = CinematicAnimator.Instance.transform.parent.position + CinematicAnimator.Instance.transform.parent.forward * -2 + CinematicAnimator.Instance.transform.up /3;
    }

    void OpenThisDoor(Animator doorAnimator)
    {
        // The animator is enabled before the parameter is set, so a door whose animator was left
        // disabled still starts animating.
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

    void SnakeEntry()
    {
        // Puts the snake 0.2 units below the player, facing along the line from walkCycleVector to
        // the player with only its yaw kept, and starts its eating animation.
        Vector3 snakeEntryVector = GameManager.Instance.currentPlayer.thisTransform.position;
        snakeEntryVector.y -= 0.2f;
        AnimationController.instance.snake.transform.position = snakeEntryVector;
        AnimationController.instance.snake.transform.rotation = Quaternion.LookRotation(GameManager.Instance.currentPlayer.thisTransform.position - CameraScenematic.instance.walkCycleVector.position);
        AnimationController.instance.snake.transform.eulerAngles = new Vector3(0,AnimationController.instance.snake.transform.eulerAngles.y, 0);
        AnimationController.instance.snakeAnimator.SetBool("IsEating", true);
    }

    IEnumerator WaitForGrabe()
    {


        // The two end-of-frame waits push the reset and the binding to the end of the frame after
        // the one in which GrabPlayer was called.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
            // isEaten is cleared so SnakeAnimation waits for a new eating signal instead of
            // finishing at once on a value left from an earlier encounter.
            if (SankeAnimationControl.Instance)
            SankeAnimationControl.Instance.isEaten = false;
        AnimationController.instance.snake = setupObject; 
        // Expects the setup object's first child to carry the snake Animator.
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
        StartCoroutine("CameraDoorAnimation", 2);

    }

    IEnumerator CameraDoorAnimation(float time)
    {
        // timeRate counts seconds only while the player is off stair 0, so the reveal pauses while
        // currentStairPosition is 0. At 0.7 s the setup object is activated once, guarded by
        // isSnakeEat, and after 1 s the door stage starts.
        float timeRate = 0f;
        bool isSnakeEat = false;
        SetCinematicVectorPosition();


        while (timeRate < 1f)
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

    IEnumerator OpenDoorWithSnake()
    {
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);
        // Waits, with no timeout, for another component to set isDoorOpen. SnakeAnimation later
        // resets it to false so the next encounter waits again.
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        while (!doorControl.isDoorOpen)
        {
            yield return 0;
        }

        StartCoroutine("SnakeAnimation");
        SnakeEntry();
        // Waits about 140 frames at the current frame's rate, for example 140 * 0.0167 ≈ 2.3 s at
        // 60 fps, before the sound starts.
        yield return new WaitForSeconds(140 * Time.deltaTime);
        SoundManager.soundInstance.PlayBeginOfEnd();
        yield return 0;
    }

    IEnumerator SnakeAnimation()
    {
        Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
        // Faces the player toward the door and adds 90 degrees of yaw, switches to the back
        // animation and clears the camera mode. It then waits, with no timeout, until
        // SankeAnimationControl.Instance reports isEaten.
        Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
        Transform doorPosition = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0];

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        Transform target = doorTransform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;

        character.eulerAngles = targetRotation.eulerAngles + new Vector3(0, 90, 0);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        while (!SankeAnimationControl.Instance.isEaten)
        {
            yield return 0;
        }
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);

        yield return new WaitForSeconds(1.0f);

        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        // Resetting the flag lets the next OpenDoorWithSnake wait for a fresh door opening.
        doorControl.isDoorOpen = false;

        // The fall coroutine runs on this component, not on setupObject, so hiding the setup
        // object and returning it to the origin does not stop it.
        StartCoroutine(FallDownAfterSnakeEat(3.0f));
        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;
    }

    IEnumerator FallDownAfterSnakeEat(float time)
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        // Waits for the camera to move from the current stair to snlTargetPosition before opening
        // the destination door and waiting about 30 frames.
        yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3));
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        yield return new WaitForSeconds(Time.deltaTime * 30);

        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The throw delay grows with playerId. With deltaTime 0.02 and playerId 2 it is 0.02 * 20
        // * 2 + 1 = 1.8 s.
        AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, Time.deltaTime * 20 * GameManager.Instance.currentPlayer.playerId + 1.0f);

        yield return new WaitForSeconds(2);

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();

        AnimationController.instance.boyFallParticles.SetActive(false);
        int plyr1 = GameManager.Instance.currentPlayer.playerId;
        AnimationController.RaiseOnChangeCharcterState(plyr1, PlayerAnimator.AnimatorState.idle);

        // Restores the music volume lowered in GrabPlayer before the turn ends.
        AudioController.SetCategoryVolume("Music", 1f);
        yield return new WaitForSeconds(0.5f);

        AfterSnakeOrLadder();
    }

    /// <summary>
    /// Moves the player linearly from its current position to the door's position over time
    /// seconds. On the last frame i may pass 1, but Vector3.Lerp clamps t, so the player ends
    /// exactly at the door.
    /// </summary>
    IEnumerator GrabPLayerInsideDoorAnimation(float time)
    {
        float i = 0.0f;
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
    /// Adds 200 degrees of yaw by lerping Euler angles component by component, so the turn always
    /// goes in the positive direction, not the shorter way. From yaw 30 the player ends at 230.
    /// </summary>
    IEnumerator RotatePlayer(float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;

        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 targetRotation = characterTransform.eulerAngles + new Vector3(0f,200f,0f);
        Vector3 fromRotation = characterTransform.eulerAngles;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterTransform.eulerAngles = Vector3.Lerp(fromRotation, targetRotation, i);

            yield return 0;
        }
    }

    /// <summary>
    /// Slerp follows the shorter arc between the two rotations and clamps t, so the last frame
    /// lands exactly on toRotation.
    /// </summary>
    IEnumerator RotatePlayerSmoothly(Quaternion fromRotation, Quaternion toRotation, float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;

        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterTransform.rotation = Quaternion.Slerp(fromRotation, toRotation, i);

            yield return 0;
        }
    }

    IEnumerator MovePlayerToSnakeCatchPosition(float time)
    {
        Transform target = GameManager.Instance.currentPlayer.thisTransform;
        Vector3 fromPosition = target.position;
        // Target is the third entry of differentStairPosParent on the clamped stair. It is kept at
        // the player's current height and shifted half a unit to the player's right, measured once
        // before the lerp begins.
        Vector3 targetPosition = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].differentStairPosParent[2].position;
        targetPosition.y = target.position.y;
        targetPosition += GameManager.Instance.currentPlayer.thisTransform.right/2;
        float i = 0;
        float rate = 1.0f / time;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            target.position = Vector3.Lerp(fromPosition, targetPosition, i);

            yield return 0;


        }
    }
}
