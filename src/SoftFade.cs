/*
 * Fades this object's CanvasGroup from 0 to 1 over half a second when it first starts and again
 * each time it is re-enabled. When wantTransitions is set, it also slides target down from 50
 * units above to its anchored origin. Both animations use unscaled time, so they run even while
 * Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class SoftFade : MonoBehaviour 
{
    public bool wantTransitions;

    public RectTransform target;

    private CanvasGroup thisPanel;

	// Use this for initialization
	void Start () 
    {
        thisPanel = GetComponent<CanvasGroup>();
        StartCoroutine(SoftFadePanel());
        
        if(wantTransitions)
            StartCoroutine(MotionPanel());
	}




    void OnEnable()
    {
        // thisPanel is only set in Start, which runs after the first enable, so that first time
        // Start starts the animations and this block is skipped.
        if(thisPanel != null)
        {
            StartCoroutine(SoftFadePanel());

            if (wantTransitions)
                StartCoroutine(MotionPanel());
        }

    }

    IEnumerator SoftFadePanel()
    {
        float rate = 2f;
        float i = 0f;
        AnimationCurve easyCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        while (i < 1)
        {
            i += rate * Time.unscaledDeltaTime;

            thisPanel.alpha = easyCurve.Evaluate(i);

            yield return 0;
        }
    }

    IEnumerator MotionPanel()
    {
        float rate = 2f;
        float i = 0f;
        AnimationCurve easyCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        Vector2 fromPos = Vector2.up * 50f;
        Vector2 toPos = Vector3.zero;

        while (i < 1)
        {
            i += rate * Time.unscaledDeltaTime;

            target.anchoredPosition = Vector3.Lerp(fromPos, toPos, easyCurve.Evaluate(i));

            yield return 0;
        }
    }


	
}
