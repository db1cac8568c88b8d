/*
 * Slides a panel into place each time it is enabled, using unscaled time so the slide still plays
 * when the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class PauseGameScreen : MonoBehaviour {

	public RectTransform thisPanel;    

	void OnEnable ()
	{
		StartCoroutine(SoftFadePanel());
	}
	
	IEnumerator SoftFadePanel()
	{
		// A rate of 2 gives a half-second slide, eased in and out, from 50 units above the anchor
		// down to zero.
		float rate = 2;
		float i = 0;
		AnimationCurve easyCurve = AnimationCurve.EaseInOut(0,0,1,1);
		Vector2 fromPos = Vector2.up * 50;
		Vector2 toPos = Vector3.zero;

		while (i < 1)
		{
			i += rate * Time.unscaledDeltaTime;
			
			thisPanel.anchoredPosition = Vector3.Lerp(fromPos, toPos, easyCurve.Evaluate(i));
			yield return 0;
		}
	}
}
