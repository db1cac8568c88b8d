/*
 * Drives the slim girl's snake and ladder moves, each a timed animator sequence followed by a
 * straight slide to the target waypoint. The ladder move also shows a cloud object mid-animation
 * and fades it out after arriving. The new square is stored before ChangeTurn hands the turn on.
 */
using UnityEngine;
using System.Collections;

public class SlimGirlAnimation : BoardCharacterAnimationBase {
	
	public Vector3 cloudInitPosition = new Vector3(0f,0f,-50f);
	public GameObject cloudObject;
	/// <summary>
	/// Set in Awake, so with several instances the last one awakened is kept.
	/// </summary>
	public static SlimGirlAnimation instance;
	

	void Awake()
	{
		instance = this;
	}

	public void DeacticeCloudEffect()
	{
		cloudObject.SetActive(false);
	}

	public void ActiveCloudEffect()
	{
		cloudObject.SetActive(true);
	}

	public override void StartLaddernAimation (PlayerControl controler)
	{
		playerControl = controler;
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
		float rate = 1.0f / timeToClimbLadder;
		
		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);

		player.rotation = toRot;
		
		config.animator.SetTrigger ("SnakeStart");
		// The slide starts only after the full 4.16 s SnakeStart wait, then lasts 1.5 s.
		yield return new WaitForSeconds (4.16f);
		config.animator.SetTrigger ("SnakeOver");

		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			yield return 0;
		}
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		ChangeTurn ();
	}
	
	private IEnumerator StartLadderAnimationCoroutine (Transform player, Vector3 target)
	{	
		float timeToClimbLadder = 3f;
		float i = 0.0f;
		float rate = 1.0f / timeToClimbLadder;
		
		Vector3 fromPos = player.position;
		Vector3 toPos = target;
		Quaternion fromRot = player.rotation;
		Quaternion toRot = Quaternion.LookRotation (toPos - fromPos);
		
		
		config.animator.SetTrigger ("LadderStart");
		
		// The cloud appears 2.1 s into LadderStart; the slide begins at 3.09 s and takes 3 s.
		yield return new WaitForSeconds (2.1f);
		cloudObject.SetActive(true);

		yield return new WaitForSeconds (0.99f);
		
		while (i<1.0f) {
			i += rate * Time.deltaTime;
			player.position = Vector3.Lerp(fromPos, toPos, i);
			player.rotation = toRot;
			yield return 0;
		}


		config.animator.SetTrigger ("LadderOver");
		// CloudTravelling runs alongside; the turn ends 2 s after LadderOver, by which time the
		// cloud has stopped emitting at 0.2 s and been hidden at 1.2 s.
		StartCoroutine (CloudTravelling (0.2f));
		yield return new WaitForSeconds (2f);
		playerControl.currentStairPosition = playerControl.snlTargetPosition;
		ChangeTurn ();
	}

	IEnumerator CloudTravelling (float time)
	{
		yield return new WaitForSeconds (time);
		// Stop halts emission so live particles can fade during the 1 s wait before the object is
		// hidden.
		cloudObject.particleSystem.Stop ();
		yield return new WaitForSeconds (1);
		cloudObject.SetActive (false);
	}

}
