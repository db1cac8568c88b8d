/*
 * Plays the snake encounter variant in which the player is pulled into the door along an animation
 * curve. GrabPlayer lowers the music and starts the coroutine chain WaitForGrabe,
 * CameraDoorAnimation, OpenDoorWithSnake, SnakeAnimation and FallDownAfterSnakeEat, each starting
 * the next. The chain ends by restoring the music and raising turn over. SnakeAnimation spawns
 * grab particles at the door, turns the player toward it and pulls the player in using the curve
 * from FatManTemplate. InitializeSnake must run first to create setupObject, and template must be
 * set before the pull.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Serializable so its curve can be edited in the inspector. The curve maps pull progress to the
/// fraction of the way from the player's start to the door.
/// </summary>
[System.Serializable]
public class FatManTemplate{
    public AnimationCurve fatManSuckAnimationCurve;
}

public class FatManSnake : BaseSnake, ISnake {
    /// <summary>
    /// Read by GrabPLayerInsideDoorAnimation. InitializeSnake replaces it only when given a
    /// non-null value.
    /// </summary>
    public FatManTemplate template;
    private GameObject fatManGrabParticles;

	public FatManSnake() {
	}

	override public void Awake() {
        setupPrefabName = "SnakeSetup/DefaultSnakeSetup";
        base.Awake();

        // Loaded once here. SnakeAnimation instantiates one copy per grab and destroys it after
        // the pull.
        fatManGrabParticles = Resources.Load("SnakeSetup/FatMan/Fat-Man-Grab-Particles") as GameObject;
    }

    /// <summary>
    /// A non-null prop must be a FatManTemplate or the cast throws InvalidCastException. Each call
    /// overwrites setupObject with a new instance at the origin.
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
        // Music is dropped to 0.2 here and raised back to 1 near the end of FallDownAfterSnakeEat.
        AudioController.SetCategoryVolume("Music", 0.2f);
        StartCoroutine(WaitForGrabe());
    }

    public void Destroy()
    {
        // These one-argument calls resolve to UnityEngine.Object.Destroy and take effect at the
        // end of the frame.
        Destroy(setupObject);
        Destroy(this);
    }

    void SetCinematicVectorPosition()
    {
        // Stair index is clamped into 1..99, so stair 0 uses waypoint 1. The rig's parent is
        // placed at the signage board, faced toward walkCycleVector with yaw only, then moved 2
        // units back and up by a third of CinematicAnimator's up vector.
        CinematicAnimator.Instance.transform.parent.position = GameManager.Instance.currentPlayer.wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition, 1, 99)].signageBoard.position;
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
        PlayerControl.RaiseTurnOver();
    }

    IEnumerator WaitForGrabe()
    {


		// The two waits push the reset and binding to the end of the frame after GrabPlayer's.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        if (SankeAnimationControl.Instance)
            SankeAnimationControl.Instance.isEaten = false;
        AnimationController.instance.snake = setupObject; 
        // Expects the setup object's first child to carry the snake Animator.
        AnimationController.instance.snakeAnimator = setupObject.transform.GetChild(0).GetComponent<Animator>();
        StartCoroutine("CameraDoorAnimation", 2);

    }

    IEnumerator CameraDoorAnimation(float time)
    {
        // Seconds count only while the player is off stair 0. The setup object is activated once
        // at 0.7 s, and the door stage starts after 1 s.
        float timeRate = 0f;
        bool isSnakeEat = false;
        SetCinematicVectorPosition();


        while (timeRate < 1f)
        {
			if (GameManager.Instance.currentPlayer.currentStairPosition != 0){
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
        // Waits, with no timeout, for isDoorOpen; SnakeAnimation resets it afterwards.
        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        while (!doorControl.isDoorOpen)
        {
            yield return 0;
        }

        StartCoroutine("SnakeAnimation");
        // About 140 frames at the current frame's rate before the sound starts.
        yield return new WaitForSeconds(140 * Time.deltaTime);
        SoundManager.soundInstance.PlayBeginOfEnd();
        yield return 0;
    }

    IEnumerator SnakeAnimation()
    {
        // Particles spawn 1 unit above the first entry of differentStairPosParent, rotated like a
        // look from the player to the door, then pushed 3 units along that forward.
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.FatManSnake;
        Transform doorTransform = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator.transform;
        Quaternion targetRotation = Quaternion.LookRotation(doorTransform.position - GameManager.Instance.currentPlayer.thisTransform.position);
        Transform doorPosition = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].differentStairPosParent[0];
       GameObject ob = Instantiate(fatManGrabParticles, doorPosition.position + Vector3.up, targetRotation) as GameObject;
        ob.transform.position += ob.transform.forward * 3.0f;

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.back);
        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;
        Transform target = currDor.transform;
        Transform character = GameManager.Instance.currentPlayer.thisTransform;

        // The one-second turn runs alongside the 1.7 s wait, so it finishes before the pull
        // begins. The pull is awaited, so the door closes only after it ends.
        StartCoroutine(RotatePlayerSmoothly(character.rotation, targetRotation, 1.0f));
        yield return new WaitForSeconds(1.7f);

        yield return StartCoroutine(GrabPLayerInsideDoorAnimation(2.0f));

        GameManager.Instance.currentPlayer.ChangeAnimatorState(PlayerAnimator.AnimatorState.idle);
        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator);

        // The particles live only for the pull and are removed once the door closes.
        Destroy(ob);

        yield return new WaitForSeconds(1.0f);

        DorrAnimationController doorControl = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].thisDoorAnimation;
        // Resetting the flag lets the next door wait start from false.
        doorControl.isDoorOpen = false;

        // The fall coroutine runs on this component, so hiding setupObject does not stop it.
        StartCoroutine(FallDownAfterSnakeEat(3.0f));
        setupObject.SetActive(false);
        setupObject.transform.position = Vector3.zero;
    }

    IEnumerator FallDownAfterSnakeEat(float time)
    {
        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
        // Waits for the camera to move from the current stair to snlTargetPosition.
        yield return StartCoroutine(CameraScenematic.instance.MoveFromToStairs(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.snlTargetPosition, true, 3));

        OpenThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        yield return new WaitForSeconds(Time.deltaTime * 30);

        CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.walkCycle;
        // The delay grows with playerId. With deltaTime 0.02 and playerId 1 it is 0.02 * 20 * 1 +
        // 1 = 1.4 s.
        AnimationController.RaiseOnThrowPlayerOuttaDoor(GameManager.Instance.currentPlayer.playerId, Time.deltaTime * 20 * GameManager.Instance.currentPlayer.playerId + 1.0f);

        yield return new WaitForSeconds(2);

        CloseThisDoor(GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.snlTargetPosition].doorAnimator);
        SoundManager.soundInstance.StopBeginOfEnd();

        AnimationController.instance.boyFallParticles.SetActive(false);
        int plyr1 = GameManager.Instance.currentPlayer.playerId;
		AnimationController.RaiseOnChangeCharcterState(plyr1, PlayerAnimator.AnimatorState.idle);

        // Restores the music volume lowered in GrabPlayer.
        AudioController.SetCategoryVolume("Music", 1f);
        yield return new WaitForSeconds(0.5f);

        AfterSnakeOrLadder();
    }

    /// <summary>
    /// The curve value at i sets how far along the player is. Vector3.Lerp clamps it to 0..1, so
    /// curve values outside that range hold the player at the start or at the door. template must
    /// be non-null here.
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
            characterTransform.position = Vector3.Lerp(fromPosition, target, template.fatManSuckAnimationCurve.Evaluate(i));

            yield return 0;
        }
    }

    /// <summary>
    /// Adds 200 degrees of yaw through a component-wise Euler lerp, always turning in the positive
    /// direction; from yaw 30 the player ends at 230.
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
    /// Slerp takes the shorter arc and clamps t, so the final frame lands exactly on toRotation.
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
}
