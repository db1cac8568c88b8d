using UnityEngine;

/// <summary>
/// Plays a panel's or model's in and out animations through its Animator's "AnimateIn" and
/// "AnimateOut" triggers. Callers may use it while its object is still inactive, so the Animator
/// is looked up on first use.
/// </summary>
public class AnimationHelper : MonoBehaviour {

	public Animator thisAnimator;

	public void AnimateIn () {
		PlayTrigger("AnimateIn");
	}

	public void AnimateOut () {
		PlayTrigger("AnimateOut");
	}

	void PlayTrigger (string trigger) {
		if (thisAnimator == null) {
			thisAnimator = GetComponent<Animator>();
		}
		// Nothing to play on an object without an Animator.
		if (thisAnimator != null) {
			thisAnimator.SetTrigger(trigger);
		}
	}
}
