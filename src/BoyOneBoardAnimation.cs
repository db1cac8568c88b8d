/*
 * Moves the first boy character along a snake or ladder by sliding him in a straight line to the
 * target waypoint. Both moves run the same steps: a 1 s pause, a turn to face the target, and a
 * 1.5 s slide under the Ladder triggers. They then store the new square and hand the turn on
 * through ChangeTurn. The controller passed in is kept in playerControl so the coroutine and
 * ChangeTurn read the same player.
 */
using UnityEngine;
using System.Collections;

public class BoyOneBoardAnimation : BoardCharacterAnimationBase {
	
	public override void StartLaddernAimation (PlayerControl controler)
	{
		playerControl = controler;
		// snlTargetPosition counts squares from 1, so square 1 maps to wayPoints[0].
		StartCoroutine (StartLadderAnimationCoroutine (transform, BoardView.instace.wayPoints [playerControl.snlTargetPosition - 1].position));
	}

	public override void StartSnakeAnimation (PlayerControl controler)
	{
		playerControl = controler;
		StartCoroutine (StartSnakeAnimationCoroutine (transform, BoardView.instace.wayPoints [playerControl.snlTargetPosition - 1].position));
	}

	private IEnumerator StartSnakeAnimationCoroutine (Transform player, Vector3 target)
	{	
		float timeToClimbLadder = 1.5f;
		float i = 0.0f;
		// rate is 1 / 1.5 ≈ 0.667 per second; at 60 fps each frame adds about 0.011, so i passes 1
		// after about 90 frames.
		float rate = 1.0f / timeToClimbLadder;

		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);
		
		yield return new WaitForSeconds (1f);
		player.rotation = toRot;

		
		config.animator.SetTrigger ("LadderStart");
		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			yield return 0;
		}
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		config.animator.SetTrigger ("LadderOver");
		ChangeTurn ();
	}
	
	private IEnumerator StartLadderAnimationCoroutine (Transform player, Vector3 target)
	{	
		float timeToClimbLadder = 1.5f;
		float i = 0.0f;
		float rate = 1.0f / timeToClimbLadder;

		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);
		
		yield return new WaitForSeconds (1f);
		player.rotation = toRot;
		
		
		config.animator.SetTrigger ("LadderStart");
		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			yield return 0;
		}
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		config.animator.SetTrigger ("LadderOver");
		ChangeTurn ();
	}

}
