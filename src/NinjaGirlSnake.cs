/*
 * Plays a snake sequence for the current player. GrabPlayer lowers the music and starts a chain of
 * coroutines, each starting the next. The chain places the cinematic rig, reveals the instantiated
 * setup and opens the door at the player's stair. It then turns the player and pulls them into
 * that door with a particle effect, closes it, moves the camera to the snake's target stair,
 * throws the player out of that door and raises the turn-over event. Most steps read
 * GameManager.Instance.currentPlayer, its wayPoints, currentStairPosition and snlTargetPosition,
 * and InitializeSnake must run before GrabPlayer because the chain uses setupObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NinjaGirlSnake : BaseSnake, ISnake
{
    public FatManTemplate template;

    /// <summary>
    /// Particle prefab loaded in Awake; SnakeAnimation spawns one copy near the door and destroys
    /// it once the door has closed.
    /// </summary>
    private GameObject fatManGrabParticles;

    public NinjaGirlSnake()
    {
    }

    public override void Awake()
    {
        // The path must be assigned before base.Awake runs; nothing in this class sets
        // setupPrefab, yet InitializeSnake instantiates it.
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();
        // The as cast yields null if the asset is missing at this path or is not a GameObject.
        fatManGrabParticles = Resources.Load("SnakeSetup/FatMan/Fat-Man-Grab-Particles") as GameObject;
    }

    public void InitializeSnake(object prop = null)
    {
        // A null prop keeps whatever template is already set; a non-null prop that is not a
        // FatManTemplate makes the cast throw InvalidCastException.
        if (prop != null) template = (FatManTemplate) prop;
        // setupObject is created here and used by WaitForGrabe, CameraDoorAnimation and
        // SnakeAnimation, so this must run before GrabPlayer.
        setupObject = Instantiate(setupPrefab, Vector3.zero, Quaternion.identity);
    }


    public void GrabPlayer()
    {
        // Music drops to 0.2 for the sequence; FallDownAfterSnakeEat sets it back to 1.0 just
        // before the turn ends.
        AudioController.SetCategoryVolume("Music", .2f);
        StartCoroutine(WaitForGrabe());
    }


    public void Destroy()
    {
        // These one-argument calls reach the inherited Object.Destroy, which this parameterless
        // method overloads rather than hides; the setup is removed first, then this component.
        Destroy(setupObject);
        Destroy(this);
    }


    private void SetCinematicVectorPosition()
    {
        // Places the rig's parent at the signboard of the current stair, with the index clamped to
        // 1..99, so stair 0 uses waypoint 1 and stair 120 would use waypoint 99.
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer
            .wayPoints[
                Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1,
                    99)].signageBoard.position;
        // Aims the parent at walkCycleVector; the next step keeps only the yaw so the rig stays
        // level when the two points differ in height.
        CinematicAnimator.Instance.transform.parent.rotation =
            Quaternion.LookRotation((CameraScenematic.instance.walkCycleVector.position -
                                    CinematicAnimator.Instance.transform
                                        .parent.position).normalized);
        CinematicAnimator.Instance.transform.parent.eulerAngles =
            new Vector3(0, CinematicAnimator.Instance.transform.parent.eulerAngles.y, 0);
        // Backs the rig 2 units away from where it faces and lifts it by a third of the animator's
        // own up vector; with an upright animator that is about 0.33 units higher.
        CinematicAnimator.Instance.transform.parent.position =
            CinematicAnimator.Instance.transform.parent.position +
            CinematicAnimator.Instance.transform.parent.forward * -2f +
            CinematicAnimator.Instance.transform.up /
            3f;
    }


    private void OpenThisDoor(Animator doorAnimator)
    {
        // The animator is enabled before IsOpen is set, so a door whose animator was switched off
        // still plays the opening.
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

    #region Animations

    private IEnumerator WaitForGrabe()
    {
        // Two end-of-frame waits pass before the shared AnimationController fields are taken over.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // isEaten is reset only when a SankeAnimationControl instance exists.
        if (SankeAnimationControl.Instance) SankeAnimationControl.Instance.isEaten = false;
        AnimationController.instance.snake = setupObject;
        // The snake Animator must sit on the first child of setupObject; GetChild throws if the
        // setup has no children.
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
        // Started by name, so it can also be stopped by name with StopCoroutine.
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
            // Time only accumulates while the player is off stair 0; at stair 0 the loop keeps
            // yielding without advancing.
            if (GameManager.Instance.currentPlayer.currentStairPosition != 0)
            {
                timeRate += Time.deltaTime;
                // The setup is shown once, on the first frame past 0.7 counted seconds; the flag
                // stops repeat SetActive calls, and the loop ends at 1 second.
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
        // Opens the current stair's door, then polls its DorrAnimationController each frame until
        // it reports the door open.
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator);
        DorrAnimationController doorControl =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .thisDoorAnimation;
        while (!doorControl.isDoorOpen)
            yield return 0;

        // SnakeAnimation runs alongside this coroutine, which goes on with its own timed wait.
        StartCoroutine("SnakeAnimation");
        // The wait scales with this frame's deltaTime: at 60 fps 140 × 0.0167 ≈ 2.3 seconds, at 30
        // fps about 4.7 seconds.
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
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.FatManSnake;
        Transform doorTransform =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .doorAnimator.transform;
        // Rotation from the player toward the door, used to orient the particles and as the
        // player's turn target.
        Quaternion targetRotation =
            Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position
            );
        Transform doorPosition =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .differentStairPosParent[0];
        // Particles appear one unit above the first differentStairPosParent point, face the door
        // direction, and are then pushed 3 units along that facing.
        GameObject ob = Instantiate(fatManGrabParticles,
            doorPosition.position + Vector3.up, targetRotation) as GameObject;
        ob.transform.position += ob.transform.forward * 3;
        // start snake animation
        Transform target = doorTransform.transform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;
        // Each step waits for the one before: a half-second turn toward the door, then the back
        // state while the player is pulled in over 2 seconds.
        yield return StartCoroutine(RotatePlayerSmoothly(character.rotation, targetRotation, .5f));
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        yield return StartCoroutine(GrabPLayerInsideDoorAnimation(2f));
        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);

        // close door
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator);
        Destroy(ob);
        yield return new WaitForSeconds(1f);
        DorrAnimationController doorControl =
            GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
                .thisDoorAnimation;
        // Clearing the flag makes any later OpenDoorWithSnake on this door wait for the controller
        // to report it open again.
        doorControl.isDoorOpen = false;
        // snake animation 
        StartCoroutine(FallDownAfterSnakeEat(3f));
        // FallDownAfterSnakeEat has already run up to its first yield when the setup is hidden and
        // moved back to the origin.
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
        // Camera mode stays None while MoveFromToStairs carries the camera from the current stair
        // to snlTargetPosition; the yield waits for that coroutine to finish.
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        // start lerping between player and CinematicCamera

        yield return StartCoroutine(
            CameraScenematic.instance.MoveFromToStairs(
                GameManager.Instance.currentPlayer.currentStairPosition,
                GameManager.Instance.currentPlayer.snlTargetPosition, true, 3f));
        //after lerping the camera is on top of the door now
        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition]
            .doorAnimator);
        // Frame-rate-scaled pause, about 0.5 seconds at 60 fps.
        yield return new WaitForSeconds(Time.deltaTime * 30f);
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The second argument grows with player id: at 60 fps player 0 gets 1.0 and player 2 about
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
        // The turn-over event is raised only after the target door is closed and the player is set
        // back to idle.
        AfterSnakeOrLadder();
    }

    private IEnumerator GrabPLayerInsideDoorAnimation(float time)
    {
        float i = 0.0f;
        // i reaches 1 after about time seconds; Vector3.Lerp clamps t, so an overshooting last
        // step still lands exactly 2 units above the door pivot.
        float rate = 1.0f / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition]
            .doorAnimator;
        Vector3 target = currDor.transform.position + Vector3.up*2;
        Vector3 fromPosition = characterTransform.position;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            characterTransform.position = Vector3.Lerp(fromPosition, target, i);
            yield return 0;
        }
    }

    private IEnumerator RotatePlayer(float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        Transform characterTransform = GameManager.Instance.currentPlayer.thisTransform;
        // Adds 200 degrees of yaw; lerping the Euler vector numerically turns through all 200
        // degrees rather than the shorter 160 the other way.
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
            // Quaternion.Slerp clamps t, so the final frame lands on toRotation even when i passes
            // 1.
            characterTransform.rotation = Quaternion.Slerp(fromRotation, toRotation, i);
            yield return 0;
        }
    }

    #endregion
}
