using UnityEngine;

/// <summary>
/// The cutscene camera rig's animator. Snakes place its parent at the stair sign, then start the
/// snake cinematic; the snake's animation events slow it down, speed it up and end it together
/// with the snake (speeds 0.15, 1 and 2, as the snake's own animator).
/// </summary>
public class CinematicAnimator : MonoBehaviour {

	public static CinematicAnimator Instance;

	public Animator thisAnimator;

	/// <summary>
	/// Cleared when a snake's cutscene starts (DefaultSnake).
	/// </summary>
	public bool isSkipped;

	void Awake () {
		Instance = this;
		if (thisAnimator == null) {
			thisAnimator = GetComponent<Animator>();
		}
	}

	public void StartSnakeCinematics () {
		Play("SnakeCinematics");
	}

	public void SnakeExit () {
		Play("SnakeExit");
	}

	public void FreezeTime () {
		SetSpeed(0.15f);
	}

	public void ResetTime () {
		SetSpeed(1f);
	}

	public void FasterTime () {
		SetSpeed(2f);
	}

	void Play (string trigger) {
		SetSpeed(1f);
		if (thisAnimator != null) {
			thisAnimator.SetTrigger(trigger);
		}
	}

	void SetSpeed (float speed) {
		if (thisAnimator != null) {
			thisAnimator.speed = speed;
		}
	}
}
