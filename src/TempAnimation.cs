using UnityEngine;

public class TempAnimation : MonoBehaviour {
	public ClimbAnimationControl climbController;
	public Animator thisAnimator;
	
	// Update is called once per frame
	void Update () {
		// Fires once per press, not while held.
		if (Input.GetKeyDown(KeyCode.Space)) {
			// Must match a Trigger parameter name in the Animator Controller.
			thisAnimator.SetTrigger("LadderStart");
		}
	}
}
