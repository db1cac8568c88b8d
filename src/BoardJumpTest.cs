/*
 * Plays a scripted jump of a character from one transform to another when A is pressed. Jump snaps
 * the character to the start facing the target, fires the climb trigger, waits, moves it along two
 * curves each frame, then plays the landing sound once progress reaches 1.
 */
using UnityEngine;
using System.Collections;

public class BoardJumpTest : MonoBehaviour {

	public Transform character;
	public Transform from;
	public Transform to;
	public AnimationCurve jumpCurve;
	public AnimationCurve jumpPositionCurve;
	public Animator characterAnimator;
	public bool isLand;
	public float waitBeforeJumpTime = .5f;
	public float timeToLand = .8f;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetKeyDown(KeyCode.A))
		{ 
			StartCoroutine (Jump(1.5f));
		}
	}

	IEnumerator Jump(float time)
	{
		character.rotation = Quaternion.LookRotation (to.position - from.position);
		character.position = from.position;
		float i = 0;
		float rate = 1f / time;
		characterAnimator.SetTrigger ("Climbing");
		yield return new WaitForSeconds (waitBeforeJumpTime);
		isLand = false;
		while(i < 1)
		{
			i += Time.deltaTime * rate;
			character.position = Vector3.Lerp(from.position ,  to.position ,  jumpPositionCurve.Evaluate(i));
			// The height comes from jumpCurve scaling a fixed 2.2-unit rise, added on top of the
			// ground-level lerp.
			character.position += Vector3.up *2.2f * jumpCurve.Evaluate(i);

			// isLand lets DisMount fire only once per jump. With time 1.5 and timeToLand 0.8, it
			// fires about 1.2 s into the motion.
			if(!isLand && i >= timeToLand)
			{
				isLand = true;
				characterAnimator.SetTrigger("DisMount");
			}
			yield return null;
		}
	
		SoundManager.soundInstance.PlayJumpLandSound ();
	}
}
