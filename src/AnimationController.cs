using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the scene's shared animation pieces (the snake and ladder set-ups in use, the fall dust,
/// the stair spark, the broom-stick rig) and relays character animation requests to the player
/// pieces through its static events; each piece acts only on its own playerId.
/// </summary>
public class AnimationController : MonoBehaviour {

	public delegate void ChangeCharacterState(int playerId, PlayerAnimator.AnimatorState state);
	public delegate void ThrowPlayer(int playerId, float time);

	public static event ChangeCharacterState changeCharacterState;
	public static event ThrowPlayer throwPlayer;

	public static AnimationController instance;

	/// <summary>
	/// The snake set-up playing now; each character's snake hands in its own.
	/// </summary>
	public GameObject snake;
	public Animator snakeAnimator;
	public GameObject ladder;
	public GameObject ladderParticles;
	public Animator ladderAnimator;
	/// <summary>
	/// Dust shown where a piece lands after a fall.
	/// </summary>
	public GameObject boyFallParticles;
	public BroomEffector broomStickCloneReference;
	/// <summary>
	/// Marker placed on the stair a walking piece is heading for.
	/// </summary>
	public Transform stairSpark;

	void Awake () {
		instance = this;
	}

	public static void RaiseOnChangeCharcterState (int playerId, PlayerAnimator.AnimatorState state) {
		if (changeCharacterState != null) {
			changeCharacterState(playerId, state);
		}
	}

	/// <summary>
	/// Drops the player out of the door of its target stair over time seconds.
	/// </summary>
	public static void RaiseOnThrowPlayerOuttaDoor (int playerId, float time) {
		if (throwPlayer != null) {
			throwPlayer(playerId, time);
		}
	}

	public void SetStairSparkPositions (Vector3 position) {
		if (stairSpark != null) {
			stairSpark.position = position;
			stairSpark.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Brings the snake to the piece whose turn it is and starts it eating.
	/// </summary>
	public void SnakeAtPosition () {
		snake.transform.position = GetTurnPlayer().position;
		snake.SetActive(true);
		snakeAnimator.SetBool("IsEating", true);
	}

	/// <summary>
	/// Brings the ladder to the piece whose turn it is and opens it.
	/// </summary>
	public void LadderAtPosition () {
		ladder.transform.position = GetTurnPlayer().position;
		ladder.SetActive(true);
		ladderParticles.SetActive(true);
		ladderAnimator.SetTrigger("isOpen");
	}

	public void LadderUp () {
		ladderAnimator.SetTrigger("isClose");
	}

	/// <summary>
	/// Takes the snake away once it has eaten: after time seconds it stops eating and hides.
	/// </summary>
	public void FadeOut (float time) {
		StartCoroutine(HideSnakeAfter(time));
	}

	IEnumerator HideSnakeAfter (float time) {
		yield return new WaitForSeconds(time);
		snakeAnimator.SetBool("IsEating", false);
		snake.SetActive(false);
	}

	Transform GetTurnPlayer () {
		return GameManager.Instance.Players[GameManager.Instance.turnCounter].transform;
	}
}
