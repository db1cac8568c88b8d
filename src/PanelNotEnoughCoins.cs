/*
 * Fades in the panel and slides it down when it is enabled, running the alpha and position
 * coroutines side by side. OnNo reverses both in one coroutine, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PanelNotEnoughCoins: MonoBehaviour {
	public RectTransform target;
	public CanvasGroup thisPanel;

	void OnEnable()
	{
		StartCoroutine(SoftFadePanel());
		StartCoroutine(MotionPanel());
	}

	IEnumerator SoftFadePanel()
	{
		float rate = 2.0f;
		float i = 0.0f;
		AnimationCurve easyCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		while(i<1.0f)
		{
			// Unscaled delta time keeps this half-second animation running even when
			// Time.timeScale is zero.
			i+=Time.unscaledDeltaTime*rate;
			thisPanel.alpha = easyCurve.Evaluate(i);
			yield return 0;
		}
	}

	IEnumerator MotionPanel()
	{
		float rate = 2.0f;
		float i = 0.0f;
		AnimationCurve easyCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		Vector2 fromPos = Vector2.up * 50.0f;
		Vector2 toPos = Vector3.zero;
		while(i<1.0f)
		{
			i+=Time.unscaledDeltaTime*rate;
			target.anchoredPosition = Vector3.Lerp (fromPos, toPos, easyCurve.Evaluate(i));
			yield return 0;
		}
	}

	IEnumerator SoftFadeOutPanel()
	{
		float rate = 2.0f;
		float i = 1.0f;
		AnimationCurve easyCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		Vector2 fromPos = Vector2.up * 50.0f;
		Vector2 toPos = Vector3.zero;
		while(i>0.0f)
		{
			i-=Time.unscaledDeltaTime*rate;
			thisPanel.alpha = easyCurve.Evaluate(i);
			// With i falling from 1 to 0 the same lerp runs backwards, lifting the panel from its
			// rest point back up 50 units.
			target.anchoredPosition = Vector3.Lerp (fromPos, toPos, easyCurve.Evaluate(i));
			yield return 0;
		}
		gameObject.SetActive (false);
	}

	public void OnNo()
	{
		StartCoroutine (SoftFadeOutPanel ());
	}
}
