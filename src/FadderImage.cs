/*
 * Full-screen black overlay that either fades its alpha in over a given time and then hides
 * itself, or is held at half opacity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadderImage : MonoBehaviour
{

    public AnimationCurve animationCurve;
    public static FadderImage instance;
    public Image faddingImage;

    void Awake()
    {
        instance = this;
    }
    public void PerformFaddingEffect(float animationTime)
    {
        faddingImage.enabled = true;
        StartCoroutine(FaddingAnimation(animationTime));
    }

    public void FadeHalf()
    {
        // Stops a running fade so that it cannot overwrite this alpha or disable the image
        // afterwards.
        StopAllCoroutines();
        faddingImage.enabled = true;
        faddingImage.color = new Color(0,0,0,0.5f);
    }

    IEnumerator FaddingAnimation(float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;

        while(i<1.0f)
        {
            i += rate * Time.deltaTime;
            faddingImage.color = new Color(0, 0, 0, Mathf.Lerp(0, 1, animationCurve.Evaluate(i)));
            yield return 0;
        }
        // The image is hidden once the fade finishes.
        faddingImage.enabled = false;
    }


}
