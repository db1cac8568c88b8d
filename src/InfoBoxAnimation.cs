/*
 * Each time the object is enabled, this hides the trail, waits delayedPlay seconds, then scales
 * targetObj by scaleCurve between 1x and 2x over animationDuration.
 */
using UnityEngine;
using System.Collections;

public class InfoBoxAnimation : MonoBehaviour {
    public float animationDuration;
    public AnimationCurve scaleCurve;
    public float delayedPlay;
    public Transform targetObj;
    public TrailRenderer trails;

    void OnEnable()
    {
        StartCoroutine("AnimateThing");
    }

    IEnumerator AnimateThing()
    {
        float rate = 1 / animationDuration;
        float i = 0;

        Vector3 fromVector = Vector3.one;
        Vector3 toVector = Vector3.one * 2;

        trails.enabled = false;
        trails.time = 0;
        yield return new WaitForSeconds(delayedPlay);
        while(i<1)
        {
            i += rate * Time.deltaTime;
            targetObj.localScale = Vector3.Lerp(fromVector, toVector, scaleCurve.Evaluate(i));
            yield return 0;
        }
        // The scale is snapped back because the last curve sample need not give 1x, and the trail
        // is restored with a 2.5 s length.
        targetObj.localScale = Vector3.one;
        trails.enabled = true;
        trails.time = 2.5f;
    }
}
