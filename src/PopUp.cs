/*
 * Animates NGUI pop-ups open and closed and switches between a wait pop-up and an accept-request
 * pop-up. Each public method picks a pop-up transform and starts OpenPanelInTime or
 * ClosePanelInTime. Those coroutines step a progress value each frame, fade the shared thisPanel
 * alpha with it, and drive the scale from animationCurve. Every shown caller passes false for isX,
 * so y is the axis that starts collapsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUp : Singleton<PopUp>
{
    public GameObject popup_Wait;
    public GameObject popup_Load;
    public GameObject popup_AcceptRequst;
    public GameObject popup_BroomStick;
    public UILabel instructionsWaitPanel;
    public UILabel instructionsAcceptRequstPanel;

    public UIPanel thisPanel;
    /// <summary>
    /// Sampled with the 0..1 progress value; the result becomes the y and z scale of the animating
    /// pop-up.
    /// </summary>
    public AnimationCurve animationCurve;

    void OnEnable()
    {
    }

    public void OnAccept()
    {
        DeactivatePopUpAcceptRequst();
    }
    /// <summary>
    /// Hides the pop-up at once, while OnAccept runs the close animation.
    /// </summary>
    public void OnDecline()
    {
        popup_AcceptRequst.SetActive(false);
    }

    public void NotifyWait()
    {
        // The host object is switched on first because Unity cannot start a coroutine on an
        // inactive GameObject.
        this.gameObject.SetActive(true);
        popup_Wait.SetActive(true);
        popup_AcceptRequst.SetActive(false);
        StartCoroutine(OpenPanelInTime(popup_Wait.transform, 0.85f, false));
    }
    public void DeactivatePopUpWait()
    {
        StartCoroutine(ClosePanelInTime(popup_Wait.transform, 0.85f, false));
    }

    public void DeactivatePopUpAcceptRequst()
    {
        StartCoroutine(ClosePanelInTime(popup_AcceptRequst.transform, 0.85f, false));
    }


    public void SetTextToWaitPanel(string txt)
    {
        instructionsWaitPanel.text = txt;
    }

    public void SetTextToAcceptRequstPanel(string txt)
    {
        instructionsAcceptRequstPanel.text = txt;
    }


    public void activeAcceptRequst()
    {
        popup_AcceptRequst.SetActive(true);
        popup_Wait.SetActive(false);
        StartCoroutine(OpenPanelInTime(popup_AcceptRequst.transform, 0.85f, false));
    }
    public void setTextToAcceptRequstPanel(string txt)
    {
        instructionsAcceptRequstPanel.text = txt;
    }


    public void OpenSpecificPanel(Transform panel,float time){
        StartCoroutine(OpenPanelInTime(panel,time,false));
    }

    public void CloseSpecificPanel(Transform panel,float time){
        StartCoroutine(ClosePanelInTime(panel,time,false));
    }

    IEnumerator OpenPanelInTime(Transform popUp, float time, bool isX)
    {
        popUp.gameObject.SetActive(true);

        // With time 0.85, rate is about 1.18 per second; at 60 frames per second i rises about
        // 0.02 per frame, so the loop runs about 51 frames.
        float rate = 1 / time;
        float i = 0;
        if (isX)
        {
            popUp.localScale = new Vector3(0.01f, 0.5f, 1f);
        }
        else
        {
            popUp.localScale = new Vector3(0.5f, 0.01f, 1f);
        }
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            float crv = animationCurve.Evaluate(i);
            // Alpha is set on the whole panel, so every pop-up under it fades together.
            thisPanel.alpha = i;
            if (isX)
            {
                popUp.localScale = new Vector3(crv, Mathf.Clamp(popUp.localScale.y + (i / 2), 0.5f, 1), crv);
            }
            else
            {
                // x starts at 0.5 and each frame adds i/2, clamped to 0.5..1. With i near 0.02, x
                // goes to 0.51 and then about 0.53, so it reaches 1 well before the curve
                // finishes.
                popUp.localScale = new Vector3(Mathf.Clamp(popUp.localScale.x + (i / 2), 0.5f, 1), crv, crv);
            }
            yield return 0;
        }
        yield return 0;

    }
    IEnumerator ClosePanelInTime(Transform popUp, float time, bool isX)
    {
        float rate = 1 / time;
        float i = 1;
        if (isX)
        {
            popUp.localScale = new Vector3(0.01f, 0.5f, 1f);
        }
        else
        {
            popUp.localScale = new Vector3(0.5f, 0.01f, 1f);
        }
        while (i > 0)
        {
            // The curve is sampled before i drops, so the first frame uses the curve's value at 1.
            float crv = animationCurve.Evaluate(i);
            i -= rate * Time.deltaTime;
            thisPanel.alpha = i;
            if (isX)
            {
                popUp.localScale = new Vector3(crv, Mathf.Clamp(popUp.localScale.y + (i / 2), 0.5f, 1), crv);
            }
            else
            {
                popUp.localScale = new Vector3(Mathf.Clamp(popUp.localScale.x + (i / 2), 0.5f, 1), crv, crv);
            }
            yield return 0;
        }
        // The pop-up is deactivated only after the loop ends, once i has reached 0 or below.
        popUp.gameObject.SetActive(false);
        yield return 0;

    }
}
