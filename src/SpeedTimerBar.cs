/*
 * Drives a timer bar. ActivateSpeedBar shows the object and fades and scales it in over about a
 * second, SetValue sets the fill and blends the colour, and DeactivateSpeedBar fades the bar out
 * before hiding it. While enabled, it listens to GameManager.gameFinish and then hides both the
 * bar and the separate speed border at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeedTimerBar : MonoBehaviour
{
    public CanvasGroup thisPanel;
    public RectTransform targetPanel;
    public Image timerBar;
    public Color startColor;
    public Color endColor;
    public Vector3 fromScale;
    public Vector3 toScale;
    public AnimationCurve alphaCurve;
    public AnimationCurve scaleCurve;

    public GameObject speedTimeBorder;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled bar receives no finish
        // events.
        GameManager.gameFinish += GameManager_gameFinish;
    }

    void OnDisable()
    {
        GameManager.gameFinish -= GameManager_gameFinish;
    }

    void GameManager_gameFinish(PlayerControl player)
    {
        gameObject.SetActive(false);
        speedTimeBorder.SetActive(false);
    }

    public void ActivateSpeedBorder()
    {
        speedTimeBorder.SetActive(true);
    }

    public void ActivateSpeedBar()
    {
        // Activated first because Unity cannot start a coroutine on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(FadeBar());
    }

    public void DeactivateSpeedBar()
    {
        StartCoroutine(FadeOutBar());
    }

    /// <summary>
    /// value is meant to be 0..1. Example: 0.25 fills a quarter of the image and sets the colour a
    /// quarter of the way from startColor to endColor.
    /// </summary>
    public void SetValue(float value)
    {
        timerBar.fillAmount = value;
        timerBar.color = Color.Lerp(startColor, endColor, value);
    }

    IEnumerator FadeBar()
    {
        float rate = 1f;
        float i = 0f;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            thisPanel.alpha = Mathf.Lerp(0f, 1f, alphaCurve.Evaluate(i));
            targetPanel.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate(i));
            yield return 0;
        }

    }

    IEnumerator FadeOutBar()
    {
        // i counts down from 1 to 0 at 0.25 per second, about four seconds, so the curves play
        // backwards.
        float rate = 0.25f;
        float i = 1f;
        while (i > 0f)
        {
            i -= rate * Time.deltaTime;
            thisPanel.alpha = Mathf.Lerp(0f, 1f, scaleCurve.Evaluate(i));
            targetPanel.localScale = Vector3.Lerp(fromScale, toScale, alphaCurve.Evaluate(i));
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
