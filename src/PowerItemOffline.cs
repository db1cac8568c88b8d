/*
 * Shows one power as an icon plus a slide-out info panel holding its name, description and turn
 * count. SetPowerInfo fills the panel and runs DoPowerIn. DoPowerIn flies the icon from a given
 * position into place while the panel slides in and fades up, then slides the panel away after
 * three seconds. OnTap toggles the panel with DoPowerPanelIn and DoPowerOut, gated by isClickable,
 * and uses isOn to pick the direction. RemoveThisPower slides the panel off and destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerItemOffline : MonoBehaviour
{
    [Header("Power View Properties")]
    public Text powerName;        
    public Text powerDesc;        
    public Text powerTurn;
    public Image powerIcon;        
    public Image powerIconStatic;  
    public GameObject powerTurnObject;
    public RectTransform powerPanel;
    public RectTransform powerPosition;
    public AnimationCurve motionCurve;
    public AnimationCurve middleMotionCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve panelTranslateCurve;
    /// <summary>
    /// Picks the side of the icon's mid-flight swing in DoPowerIn: true swings it 5 units left,
    /// false 5 units right.
    /// </summary>
    public bool isOpp;
    public PowerType powerType;
    public ParticleSystem panelDownParticles;

    /// <summary>
    /// Set true by DoPowerIn and DoPowerPanelIn and false by DoPowerOut and DoPowerDestroy; OnTap
    /// runs DoPowerOut when it is true and DoPowerPanelIn otherwise.
    /// </summary>
    private bool isOn;
    /// <summary>
    /// Cleared during DoPowerIn's icon flight and permanently by RemoveThisPower, so taps do
    /// nothing at those times.
    /// </summary>
    private bool isClickable = true;

    public void OnTap()
    {
        if(isClickable)
        {
            // These stop only the coroutines started by their string names, which is how every
            // panel slide, including the one from DoPowerIn, is started.
            StopCoroutine("DoPowerPanelIn");
            StopCoroutine("DoPowerOut");
            if(isOn)
                StartCoroutine("DoPowerOut", 0.5f);
            else
                StartCoroutine("DoPowerPanelIn", 0.5f);
        }
    }

    /// <summary>
    /// Sets every text and both icon sprites from type, activates the object and runs the full
    /// entry animation starting from an off-screen, transparent panel.
    /// </summary>
    public void SetPowerInfo(string powerName, string desc, int turn, Vector3 fromPos, PowerType type)
    {
        this.powerType = type;
        this.powerName.text = powerName;
        this.powerDesc.text = desc;
        this.powerTurn.text = turn.ToString();
        // The turn badge only shows for types listed in PanelGamePlayNew.powersWithMultiTurns.
        if(PanelGamePlayNew.powersWithMultiTurns.Contains(powerType))
            this.powerTurnObject.SetActive(true);
        else
            this.powerTurnObject.SetActive(false);
        this.powerIcon.sprite = DataManager.Instance.GetPowerIconOfType(type);
        this.powerIconStatic.sprite = this.powerIcon.sprite;
        gameObject.SetActive(true);
        StartCoroutine(DoPowerIn(fromPos, false));
    }

    /// <summary>
    /// Updates the texts and replays DoPowerIn in refresh mode, so the panel animates from its
    /// current place and alpha; powerType and the sprites stay as SetPowerInfo set them.
    /// </summary>
    public void RefreshPowerContent(string powerName, string desc, int turn, Vector3 fromPos)
    {
        this.powerName.text = powerName;
        this.powerDesc.text = desc;
        this.powerTurn.text = turn.ToString();
        if(PanelGamePlayNew.powersWithMultiTurns.Contains(powerType))
            this.powerTurnObject.SetActive(true);
        else
            this.powerTurnObject.SetActive(false);
        StartCoroutine(DoPowerIn(fromPos, true));
    }

    /// <summary>
    /// Text-only update with no animation; the turn badge keeps its current visibility.
    /// </summary>
    public void RefreshPowerContent(string desc, int turn)
    {
        this.powerDesc.text = desc;
        this.powerTurn.text = turn.ToString();
    }

    public void RemoveThisPower()
    {
        // Taps are blocked first, so OnTap cannot start another slide while the object is being
        // removed.
        isClickable = false;
        isOn = false;
        StartCoroutine(DoPowerDestroy());
    }

    IEnumerator DoPowerIn(Vector3 fromPos, bool wantToRefresh)
    {
        isClickable = false;
        float rate = 1f;
        float i = 0f;
        isOn = true;
        // Offset from powerPosition at the peak of the flight, (±5, -2, 0); when middleMotionCurve
        // evaluates to 0 the icon lands exactly on powerPosition.
        Vector3 middlePos = Vector3.down * 2f + (isOpp ? Vector3.left : Vector3.right) * 5f;

        RectTransform target = powerIcon.rectTransform;

        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();

        Vector2 mainIconSizeDelta = MainUIManager.instance.uiChestPowerPanel.GetPowerIconSize();
        // Scale that makes the icon match the chest panel's icon size. Example: a 100x80 source
        // over a 50x50 icon gives (2, 1.6), and the larger axis makes it a uniform (2, 2).
        Vector3 fromScale = new Vector3(mainIconSizeDelta.x / target.rect.width, 
                                             mainIconSizeDelta.y / target.rect.height, 
                                             1f);
        fromScale = fromScale.x > fromScale.y ?
                        new Vector3(fromScale.x, fromScale.x, 1f) :
                        new Vector3(fromScale.y, fromScale.y, 1f);
        Vector3 toScale = Vector3.one;

        float moveThresh = isOpp ? (1f - powerPanel.pivot.x) * powerPanel.rect.width : powerPanel.pivot.x * powerPanel.rect.width;
        Vector3 moveDirection = Vector3.left;

        float fromAlpha = 0f;
        Vector3 fromAnchor = Vector3.left * powerPanel.rect.width;
        // A refresh starts from the panel's current position and alpha instead of one panel-width
        // to the left at alpha 0.
        if(wantToRefresh)
        {
            fromAnchor = powerPanel.anchoredPosition;
            fromAlpha = panel.alpha;
        }

        panelDownParticles.startColor = DataManager.Instance.GetPowerColorOfType(this.powerType);
        panelDownParticles.Play();

        // The icon is placed and scaled before the frame wait, so once enabled it first appears at
        // fromPos with its start size.
        target.position = fromPos;
        target.localScale = fromScale;

        yield return 0;

        powerIcon.enabled = true;
        MainUIManager.instance.uiChestPowerPanel.DisableIconImage();

        // rate 1 makes the flight last about one second of scaled time.
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            target.position = Vector3.Lerp(fromPos, 
                                           powerPosition.position + middlePos * middleMotionCurve.Evaluate(i), 
                                           motionCurve.Evaluate(i));
            // While middleMotionCurve is above 0 the icon grows past full size. Example: fromScale
            // 2 and a curve value of 0.5 give a target of 1 + 2 * 2 * 0.5 = 3.
            target.localScale = Vector3.Lerp(fromScale, 
                                             toScale + fromScale * 2f * middleMotionCurve.Evaluate(i),
                                             motionCurve.Evaluate(i));
            powerPanel.anchoredPosition = Vector3.Lerp(fromAnchor, 
                                                    Vector3.zero, 
                                                    panelTranslateCurve.Evaluate(i));
            panel.alpha = Mathf.Lerp(fromAlpha, 1f, alphaCurve.Evaluate(i));
            yield return 0;
        }
        isClickable = true;
        yield return new WaitForSeconds(3f);
        // Started by name so that OnTap's StopCoroutine can cancel this automatic hide.
        StartCoroutine("DoPowerPanelIn", 0.5f);
    }

    /// <summary>
    /// Slides the panel left by the part of its width right of the pivot and fades it to 0.
    /// Example: pivot.x 0.25 and width 400 give (1 - 0.25) * 400 = 300, so it ends at (-300, 0).
    /// rate = 1 / time, so the default takes half a second.
    /// </summary>
    IEnumerator DoPowerPanelIn(float time = 0.5f)
    {
        float rate = 1 / time;
        float i = 0f;
        isOn = true;

        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();

        float moveThresh = (1f - powerPanel.pivot.x) * powerPanel.rect.width;
        Vector3 fromPos = powerPanel.anchoredPosition;
        Vector3 moveDirection = Vector3.left;

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos,
                                                    moveDirection * moveThresh, 
                                                    panelTranslateCurve.Evaluate(i));
            panel.alpha = Mathf.Lerp(1f, 0f, alphaCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Brings the panel back to the origin and fades it back in.
    /// </summary>
    IEnumerator DoPowerOut(float time = 0.5f)
    {
        isOn = false;
        float rate = 1 / time;
        float i = 0f;

        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();
        // Starting from the current alpha and position lets this resume smoothly from a
        // half-finished hide.
        float fromAlpha = panel.alpha;

        Vector3 fromPos = powerPanel.anchoredPosition;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos,
                                                    Vector3.zero, 
                                                    panelTranslateCurve.Evaluate(i));
            panel.alpha = Mathf.Lerp(fromAlpha, 1f, alphaCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Runs the same slide and fade as DoPowerPanelIn at a fixed rate of 2, taking about half a
    /// second, and then destroys the whole GameObject.
    /// </summary>
    IEnumerator DoPowerDestroy()
    {
        isOn = false;
        isClickable = false;
        float rate = 2f;
        float i = 0f;

        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();

        float moveThresh = (1f - powerPanel.pivot.x) * powerPanel.rect.width;
        Vector3 fromPos = powerPanel.anchoredPosition;
        Vector3 moveDirection = Vector3.left;

        while (i < 1)
        {
            i += rate * Time.deltaTime;
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos,
                                                    moveDirection * moveThresh, 
                                                    panelTranslateCurve.Evaluate(i));
            panel.alpha = Mathf.Lerp(1f, 0f, alphaCurve.Evaluate(i));
            yield return 0;
        }
        Destroy(gameObject);
    }
}
