/*
 * A connection-lost panel with retry and play-offline choices. ShowView(string) activates it and
 * starts ControllerIn, which pops the loader images in one after another using scale and rotation
 * curves. HideView is overridden to resume background music and deactivate the panel after half a
 * second. Retry asks the main UI manager to check the connection again before hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InternetConnectionError : BaseView
{
    public Text loadingText;
    public AnimationCurve scaleCurve;
    public AnimationCurve middleCurve;
    public AnimationCurve rotationCurve;
    public Image[] loaderImages;

    public void RetryConnection()
    {
        MainUIManager.instance.ReCheckInternetConnetcion();
        HideView();
    }

    public void PlayOffline()
    {
        HideView();
    }

    public override void ShowView(string message)
    {
        base.ShowView(message);
        StartCoroutine(ControllerIn());
    }

    public override void HideView()
    {
        StartCoroutine(ControllerOut());
        SoundManager.soundInstance.PlayAsBackGroundMusic();
    }

    private IEnumerator ControllerIn()
    {
        for (int i = 0; i < loaderImages.Length; i++)
        {
            // Each wait grows with the index (0, 0.075, 0.15 s), so start times add up: the third
            // image starts 0.225 s after the first.
            yield return new WaitForSeconds(i * 0.075f);
            StartCoroutine(FadeEachIn(loaderImages[i].rectTransform));
        }
    }

    private IEnumerator ControllerOut()
    {
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }

    private IEnumerator FadeEachIn(RectTransform target)
    {
        float rate = 1;
        float i = 0;
        Vector3 fromScale = Vector3.one * 0.01f;
        Vector3 middleScale = Vector3.one * 1.3f;

        Vector3 rot = Vector3.zero;
        Vector3 fromRotation = new Vector3(0, 20, 0);
        while (i < 1)
        {
            // At rate 1 the animation lasts about one second. i can pass 1 on the last frame, so
            // the curves are evaluated slightly beyond 1.
            i += rate * Time.deltaTime;
            // The end scale is one plus 1.3 times the middle curve, so a middle-curve value of 1
            // reaches 2.3 before the curve returns.
            target.localScale = Vector3.Lerp(fromScale, Vector3.one + middleScale * middleCurve.Evaluate(i), scaleCurve.Evaluate(i));
            rot.z = target.localEulerAngles.z;
            // The y angle eases from 20 degrees toward 0 as the rotation curve rises toward 1.
            target.localEulerAngles = Vector3.Lerp(fromRotation, rot, rotationCurve.Evaluate(i));
            yield return 0;
        }

    }

    private IEnumerator FadeEachOut(RectTransform target)
    {
        float rate = 2;
        float i = 0;
        Vector3 fromScale = Vector3.one;
        Vector3 middleScale = Vector3.one * 4;

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            target.localScale = Vector3.Lerp(Vector3.one * 0.1f + middleScale * middleCurve.Evaluate(i), fromScale, scaleCurve.Evaluate(1 - i));
            yield return 0;
        }

    }

}
