/*
 * Drives the snake sequence: renderer visibility, sounds, animator speed paired with
 * CinematicAnimator time changes, and the coroutine that drags the player toward the door.
 * Instance holds the last awakened object.
 */
using UnityEngine;
using System.Collections;

public class SankeAnimationControl : MonoBehaviour
{
    public static SankeAnimationControl Instance;
    public bool isEaten;


    public AnimationCurve timescaleCurve;
	public SkinnedMeshRenderer renderer;
	public Transform snakeMouth;
	public Animator snakeAnimator;

	internal bool isSnakeMovebackward;
	internal bool isSnakeDragBoy;
	internal	bool	isScenematic;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {

    }

    public void OnEat()
    {
    }


    public void SnakeHiss()
    {
        SoundManager.soundInstance.SnakeHiss(snakeMouth);
		SoundManager.soundInstance.Scared (GameManager.Instance.currentPlayer.thisTransform,true);
    }

    public void SnakeDrag()
    {
		SoundManager.soundInstance.SnakeDrag (snakeMouth);
    }

    public void ViewSnake()
    {
		renderer.enabled = true;
    }

    public void HideSnake()
    {
		renderer.enabled = false;
    }

    public IEnumerator NotifyFade()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public void SlowDownTime()
    {
		// isScenematic is set only here and cleared at the end of EndDragBoyInDoor.
		isScenematic = true;
		snakeAnimator.speed = 0.15f;
		CinematicAnimator.Instance.FreezeTime ();
    }

    public void RearrangeTime()
    {
        snakeAnimator.speed = 1f;
		CinematicAnimator.Instance.ResetTime ();
    }

    public void FasterTime()
    {
        snakeAnimator.speed = 2f;
		CinematicAnimator.Instance.FasterTime ();
    }

	/// <summary>
	/// Same speeds as SlowDownTime but leaves isScenematic unchanged.
	/// </summary>
	public void FreezTime(){
		snakeAnimator.speed = 0.15f;
		CinematicAnimator.Instance.FreezeTime ();
	}
    public void DragBoy()
    {
		// The drag lasts 2.3 units of scaled time, because Time.deltaTime follows Time.timeScale.
		StartCoroutine(DragBoyInDoor(AnimationController.instance.snake.transform,2.3f));
    }

	public void SnakeWoose(){
	}

	void CloseThisDoor(Animator doorAnimator){
		doorAnimator.SetBool ("IsOpen", false);
	}

	/// <summary>
	/// The curve shapes the blend between from and to. Because deltaTime is scaled by the timeScale
	/// being set, real duration differs from time. The final assignment makes the end value exact.
	/// </summary>
	IEnumerator	TimeScaleFromTo(float from, float to, float time) {
		float	rate = 1.0f/time;
		float	i = 0.0f;
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			Time.timeScale = Mathf.Lerp (from, to, timescaleCurve.Evaluate (i));
			yield return 0;
		}
		Time.timeScale = to;
	}

	IEnumerator	DragBoyInDoor(Transform target,float time) {
		float	rate = 1.0f/time;
		float	i = 0.0f;
		Vector3	pos = CameraScenematic.instance.walkCycleVector.position;
        // Keeping the target's own height means only horizontal position changes.
        pos.y = target.position.y;
        // The door is read from the current player's waypoint at the current stair index, so that
        // index must be valid here.
        Animator currDor = GameManager.Instance.currentPlayer.wayPoints[GameManager.Instance.currentPlayer.currentStairPosition].doorAnimator;
        SoundManager.soundInstance.Scared(GameManager.Instance.currentPlayer.thisTransform, true);
		SnakeDrag ();
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			// Each frame blends from the current position with factor 1 − curve(1 − 0.4i), so at i
			// = 0 it uses curve(1) and at i = 1 curve(0.6). The player is then pinned to the
			// snake.
			target.position = Vector3.Lerp (target.position, pos, 1.0f - timescaleCurve.Evaluate (1.0f - i * 0.4f));
            GameManager.Instance.currentPlayer.thisTransform.position = target.position;
            // With time 2.3, i passes 0.55 after about 1.27 scaled seconds, and the door is closed
            // once if still open.
            if (i > 0.55f && currDor.GetBool("IsOpen"))
            {
                CloseThisDoor(currDor);
            }
            yield return 0;
		}
		yield return StartCoroutine(EndDragBoyInDoor());
	}

	IEnumerator EndDragBoyInDoor() {
		CameraScenematic.instance.cameraMode = CameraScenematic.CameraMode.None;
		// Waits in scaled time, then restores the speed chosen by currentGameSpeedIndex and marks
		// the player eaten before the snake exits.
		yield return new WaitForSeconds(1f);
        SoundManager.soundInstance.Scared(GameManager.Instance.currentPlayer.thisTransform, false);
        Time.timeScale = GameManager.Instance.gameSpeeds[GameManager.Instance.currentGameSpeedIndex];
		isScenematic = false;
		isEaten	= true;
		CinematicAnimator.Instance.SnakeExit();
		yield return 0;
	}
}
