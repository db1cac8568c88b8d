using UnityEngine;

/// <summary>
/// Raises the model by the animator's jumpVal while the Run state plays.
/// </summary>
public class JumpWalk : MonoBehaviour {

	public Animator playerAnimator;
	public float jumpThresh;

	internal int animationState = Animator.StringToHash("Base.Run");

	internal Vector3 initPos;



	// Use this for initialization
	void Start () {
	
		// Baseline position is captured once, so every offset is measured from where the model
		// started.
		initPos = transform.localPosition;


	}
	
	// Update is called once per frame
	void Update () {

		if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run")){
			// e.g. jumpThresh 2 and jumpVal 0.5 lift the model 1 unit above its start.
			transform.localPosition = initPos +  Vector3.up * jumpThresh*playerAnimator.GetFloat("jumpVal");
		}


	
	}
}
