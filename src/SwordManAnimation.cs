/*
 * Slides the swordsman to the target waypoint after a start animation, with the slide time growing
 * with the number of squares covered. The snake slide keeps him turned 180° from the target. Both
 * moves store the new square before ChangeTurn hands the turn on.
 */
using UnityEngine;
using System.Collections;

public class SwordManAnimation : BoardCharacterAnimationBase {
	
	public override void StartLaddernAimation (PlayerControl controler)
	{
		playerControl = controler;
		StartCoroutine (StartLadderAnimationCorotine (transform, BoardView.instace.wayPoints [playerControl.snlTargetPosition - 1].position));
	}
	
	public override void StartSnakeAnimation (PlayerControl controler)
	{
		playerControl = controler;
		StartCoroutine (StartSnakeAnimationCoroutine (transform, BoardView.instace.wayPoints [playerControl.snlTargetPosition - 1].position));
	}
	
	private IEnumerator StartSnakeAnimationCoroutine (Transform player, Vector3 target)
	{	
		// Travel time is 1 s plus one per 5 squares dropped; a snake from 47 to 12 gives 1 + 35/5
		// = 8 s.
		float timeToClimbLadder = 1 + (playerControl.currentStairPosition - playerControl.snlTargetPosition)/5;
		float i = 0.0f;
		float rate = 1.0f / timeToClimbLadder;
		
		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);
		
		config.animator.SetTrigger ("SnakeStart");
		yield return new WaitForSeconds (1.2f);
		config.animator.SetTrigger ("SnakeMid");
		
		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			// Rotating after setting the fixed rotation flips him each frame, so he slides facing
			// away from the target.
			player.Rotate(new Vector3(0f,180f,0f));
			yield return 0;
		}
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		ChangeTurn ();
	}
	
	private IEnumerator StartLadderAnimationCorotine (Transform player, Vector3 target)
	{	
		// Ladders add one second per 10 squares climbed; 5 to 25 gives 1 + 20/10 = 3 s.
		float timeToClimbLadder = 1 + (playerControl.snlTargetPosition - playerControl.currentStairPosition)/10;
		float i = 0.0f;
		float rate = 1.0f / timeToClimbLadder;
		
		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);
		
		config.animator.SetTrigger ("LadderStart");
		yield return new WaitForSeconds(1.25f);
		config.animator.SetTrigger("LadderMid");
		
		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			yield return 0;
		}	
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		config.animator.SetTrigger("LadderOver");
		ChangeTurn ();
	}
}
