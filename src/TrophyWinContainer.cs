/*
 * Plays a three-stage trophy reveal started by SetTrophies. First the trophy flies up and turns
 * into place, then the particles start and the ribbon pops in, and finally the count ticks up to
 * the given number. Each stage is a coroutine that starts the next once its progress passes 1, and
 * all durations are scaled from animationTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TrophyWinContainer : MonoBehaviour {

	public Text trophiesText;
	public RectTransform trophyDark;
	public RectTransform trophyRibbon;
	public RectTransform trophy;
	public RectTransform rayObject;
	public ParticleSystem[] particles;

	public float animationTime = 1;
	public AnimationCurve impactCurve;
	public AnimationCurve motionCurve;
	public AnimationCurve midPosCurve;
	public Vector3 motionDisplace;

	int trophiesToBeDisplayed;

	public void SetTrophies (int trophies)
	{
		trophiesToBeDisplayed = trophies;
		// Resets the text and scales first so that every reveal starts from an empty, invisible
		// state.
		trophiesText.text = string.Empty;
		trophy.localScale = Vector3.zero;
		trophyRibbon.localScale = Vector3.zero;
		StartCoroutine (TrophyAnimator ());
	}

	void StartParticles ()
	{
		for (int i=0; i< particles.Length; i++) {
			particles [i].Play ();
		}
	}

	void StopParticles ()
	{
		for (int i=0; i< particles.Length; i++) {
			particles [i].Stop ();
		}
	}

	IEnumerator TrophyAnimator ()
	{
		// With the default animationTime of 1, the stage takes about one second. An animationTime
		// of 0 makes rate infinite, so the loop ends after one frame.
		float rate = 1 / animationTime;
		float i = 0;

		Vector3 fromScale = Vector3.zero;
		Vector3 toScale = Vector3.one ;

		Vector3 fromPos = trophyDark.localPosition + Vector3.down * 100;
		Vector3 midPos = Vector3.up * 100;
		Quaternion fromAngle = Quaternion.Euler (Vector3.up * 180);
		while (i < 1) {
			i += rate * Time.deltaTime;
			// midPosCurve adds 100 units upward and three extra units of scale, each times its
			// value, on top of the targets. The trophy starts turned 180 degrees about the y axis,
			// and Slerp brings it to face forward.
			trophy.localPosition = Vector3.Lerp (fromPos, trophyDark.localPosition + midPos * midPosCurve.Evaluate (i), motionCurve.Evaluate (i));
			trophy.localScale = Vector3.Lerp (fromScale, toScale + Vector3.one * midPosCurve.Evaluate (i) * 3, impactCurve.Evaluate (i));
			trophy.localRotation = Quaternion.Slerp (fromAngle, Quaternion.identity, impactCurve.Evaluate (i));
			yield return 0;
		}
		StartParticles ();
		StartCoroutine (RibbonIn ());
	}

	IEnumerator RibbonIn ()
	{
		// Lasts 0.7 of animationTime, for example 0.7 s with the default of 1.
		float rate = 1 / (animationTime * 0.7f);
		float i = 0;

		Vector3 fromScale = Vector3.zero;
		Vector3 toScale = Vector3.one;

		while (i < 1) {
			i += rate * Time.deltaTime;
			trophyRibbon.localScale = Vector3.Lerp (fromScale, toScale + Vector3.one * midPosCurve.Evaluate (i) * 1.5f, impactCurve.Evaluate (i));
			yield return 0;
		}
		StartCoroutine (TextAnimation ());
	}



	IEnumerator TextAnimation ()
	{
		// Lasts half of animationTime. The label shows rounded Lerp values, for example about 125
		// midway toward 250, and is then set to the exact total.
		float rate = 1 / (animationTime * 0.5f);
		float i = 0;

		int from = 0;
		while (i < 1) {
			i += rate * Time.deltaTime;
			trophiesText.text = Mathf.RoundToInt (Mathf.Lerp (from, trophiesToBeDisplayed, i)).ToString ();
			yield return 0;
		}
		trophiesText.text = trophiesToBeDisplayed.ToString ();

	}

}
