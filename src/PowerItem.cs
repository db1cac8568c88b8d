/*
 * Shows one active power as an icon plus a side info panel. SetPowerInfo or RefreshPowerContent
 * fills the texts and runs DoPowerIn, which flies the icon from a given position to its slot along
 * a bulging arc while the panel slides in and fades up; two seconds later the panel slides to an
 * offset position. Taps then toggle the panel between that offset and its zero anchor.
 * RemoveThisPower slides and fades the panel before destroying the object; isOn records which of
 * the two positions was last targeted, and isClickable blocks taps.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerItem : MonoBehaviour
{

    [Header("Power View Properties")]
    public Text powerName;

    public Text powerDesc;
    public Text powerTurn;
    public Image powerIcon;
    public GameObject powerTurnObject;

    public RectTransform powerPanel;
    public RectTransform powerPosition;

    public AnimationCurve motionCurve;
    public AnimationCurve middleMotionCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve panelTranslateCurve;

    public bool isOpp;


    public PowerType powerType;

    bool isOn;

    bool isClickable = true;

    public void OnTap()
    {
        if (isClickable)
        {

            // Only coroutines started by string can be stopped by name, so a tap cancels a slide
            // in progress. DoPowerIn and DoPowerDestroy cannot be stopped this way and rely on
            // isClickable instead.
            StopCoroutine("DoPowerPanelIn");
            StopCoroutine("DoPowerOut");
            if (isOn)
            {
                StartCoroutine("DoPowerOut", 0.5f);
            }
            else
            {
                StartCoroutine("DoPowerPanelIn", 0.5f);
            }
        }
        
    }

    public void SetPowerInfo(string powerName, string desc, int turn, Vector3 fromPos, PowerType type)
    {
        this.powerType = type;
        this.powerName.text = powerName;
        powerDesc.text = desc;
        powerTurn.text = turn.ToString();
        // The turn-count badge is shown only for power types listed in
        // PanelGamePlayNew.powersWithMultiTurns.
        if (PanelGamePlayNew.powersWithMultiTurns.Contains(powerType))
        {
            powerTurnObject.SetActive(true);
        }
        else
        {
            powerTurnObject.SetActive(false);
        }
        powerIcon.sprite = DataManager.Instance.GetPowerIconOfType(type);
        gameObject.SetActive(true);
        StartCoroutine(DoPowerIn(fromPos, false));
    }

    /// <summary>
    /// Keeps the stored type and icon, and animates from the panel's current position and alpha.
    /// </summary>
    public void RefreshPowerContent(string powerName, string desc, int turn, Vector3 fromPos)
    {
        this.powerName.text = powerName;
        powerDesc.text = desc;
        powerTurn.text = turn.ToString();
        if (PanelGamePlayNew.powersWithMultiTurns.Contains(powerType))
        {
            powerTurnObject.SetActive(true);
        }
        else
        {
            powerTurnObject.SetActive(false);
        }
        StartCoroutine(DoPowerIn(fromPos, true));
    }

    /// <summary>
    /// Text-only update with no animation.
    /// </summary>
    public void RefreshPowerContent(string desc, int turn)
    {
        powerDesc.text = desc;
        powerTurn.text = turn.ToString();
    }

    public void RemoveThisPower()
    {
        isClickable = false;
        isOn = false;
        StartCoroutine(DoPowerDestroy());
    }


    IEnumerator DoPowerIn(Vector3 fromPos, bool wantToRefresh)
    {
        isClickable = false;
        // A rate of 1 means the fly-in takes about one second.
        float rate = 1;
        float i = 0;
        isOn = true;
        // Arc offset of 2 units down and 5 to the right, or to the left for the opponent, scaled
        // by middleMotionCurve so it vanishes where that curve is 0.
        Vector3 middlePos = Vector3.down * 2 + (isOpp ? Vector3.left : Vector3.right) * 5;

        RectTransform target = powerIcon.rectTransform;
        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();
        Vector3 fromScale = new Vector3(2.33f, 2.33f, 1);
        Vector3 toScale = Vector3.one;
        float moveThresh = isOpp ? (1 - powerPanel.pivot.x) * powerPanel.rect.width : powerPanel.pivot.x * powerPanel.rect.width;
        Vector3 moveDirection = isOpp ? Vector3.right : Vector3.left;

        float fromAlpha = 0;
        // The panel starts one full width off to the side (left, or right for the opponent); a
        // refresh instead continues from the current anchor and alpha.
        Vector3 fromAnchor = (isOpp ? Vector3.right : Vector3.left) * powerPanel.rect.width;

        if (wantToRefresh)
        {
            fromAnchor = powerPanel.anchoredPosition;
            fromAlpha = panel.alpha;
        }

        target.position = fromPos;
        target.localScale = fromScale;

        // The icon is placed and scaled first and enabled only a frame later; at that point the
        // chest panel's icon image is disabled.
        yield return 0;
        powerIcon.enabled = true;
        MainUIManager.instance.uiChestPowerPanel.DisableIconImage();
        while (i < 1)
        {
            i += rate * Time.deltaTime;

            target.position = Vector3.Lerp(fromPos, (powerPosition.position + middlePos * middleMotionCurve.Evaluate(i)), motionCurve.Evaluate(i));
            // Scale eases from 2.33x to 1x but bulges on the way: toScale + 2*toScale*middle gives
            // 3x where middleMotionCurve is 1.
            target.localScale = Vector3.Lerp(fromScale, toScale + (toScale * 2 * middleMotionCurve.Evaluate(i)), motionCurve.Evaluate(i));
            powerPanel.anchoredPosition = Vector3.Lerp(fromAnchor, Vector3.zero, panelTranslateCurve.Evaluate(i));
            panel.alpha = Mathf.Lerp(fromAlpha, 1, alphaCurve.Evaluate(i));


            yield return 0;
        }
        // Taps are re-enabled when the fly-in ends; the automatic slide still starts 2 s later.
        isClickable = true;
        yield return new WaitForSeconds(2f);
        StartCoroutine("DoPowerPanelIn", 0.5f);
    }

    IEnumerator DoPowerPanelIn(float time = 0.5f)
    {

        float rate = 1 / time;
        float i = 0;



        isOn = true;
        // The offset is the share of the panel on one side of its pivot. With width 400 and
        // pivot.x 0.25, it is 100 to the left; for the opponent it is (1-0.25)*400 = 300 to the
        // right.
        float moveThresh = isOpp ? (1 - powerPanel.pivot.x) * powerPanel.rect.width : powerPanel.pivot.x * powerPanel.rect.width;
        Vector3 fromPos = powerPanel.anchoredPosition;
        Vector3 moveDirection = isOpp ? Vector3.right : Vector3.left;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos, moveDirection * moveThresh, panelTranslateCurve.Evaluate(i));

            yield return 0;
        }

    }

    IEnumerator DoPowerOut(float time = 0.5f)
    {
        isOn = false;
        float rate = 1 / time;
        float i = 0;
        Vector3 fromPos = powerPanel.anchoredPosition;

        while (i < 1)
        {
            i += rate * Time.deltaTime;

            // Returns the panel to its zero anchor, the position DoPowerIn ends on.
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos, Vector3.zero, panelTranslateCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator DoPowerDestroy()
    {
        isOn = false;
        isClickable = false;
        // A rate of 2 makes the removal last about half a second.
        float rate = 2;
        float i = 0;

        CanvasGroup panel = powerPanel.GetComponent<CanvasGroup>();
        float moveThresh = isOpp ? (1 - powerPanel.pivot.x) * powerPanel.rect.width : powerPanel.pivot.x * powerPanel.rect.width;
        Vector3 fromPos = powerPanel.anchoredPosition;
        Vector3 moveDirection = isOpp ? Vector3.right : Vector3.left;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            powerPanel.anchoredPosition = Vector3.Lerp(fromPos, moveDirection * moveThresh, panelTranslateCurve.Evaluate(i));
            // Alpha always fades from 1, whatever the panel's current alpha.
            panel.alpha = Mathf.Lerp(1, 0, alphaCurve.Evaluate(i));
            yield return 0;
        }
        // After this the item no longer exists, so RemoveThisPower is the last call it can take.
        Destroy(gameObject);
    }
}
