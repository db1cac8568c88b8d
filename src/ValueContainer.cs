/*
 * Counts a label up from 0 to the value passed to SetValue. Meanwhile it pulses the object's scale
 * and plays particles, which stop when the count finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ValueContainer : MonoBehaviour {
	public Text valueText;
	public RectTransform objectTransform;
	public ParticleSystem[] particles;
	public float animationTime = 1;
	public AnimationCurve inOutCurve;
	int objectValue;
	public bool forceTime = true;
	void OnEnable ()
	{
		valueText.text = string.Empty;
	}

	public void SetValue (int value)
	{
		objectValue = value;
		StartCoroutine (ValueAnimator ());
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

	IEnumerator ValueAnimator ()
	{
		float rate = 1 / animationTime;
		// When forceTime is set, values under 50 finish in about 0.2 s (rate 5), regardless of
		// animationTime.
		if (objectValue < 50 && forceTime) {
			rate = 5;
		}
		float i = 0;

		StartParticles ();
		while (i < 1) {
			i += rate * Time.deltaTime;
			valueText.text = Mathf.RoundToInt (Mathf.Lerp (0, objectValue, i)).ToString ();
			// inOutCurve shapes the scale between 1 and 1.1 across the count.
			objectTransform.localScale = Vector3.Lerp (Vector3.one, Vector3.one * 1.1f, inOutCurve.Evaluate (i));
			yield return 0;
		}
		valueText.text = objectValue.ToString ();
		StopParticles ();
	}


}
