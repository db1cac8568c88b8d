/*
 * Drives a three-slot dice picker and this screen's slide-in and slide-out. Each entry of
 * DicePoints holds one dice as its first child; the left and right buttons animate all three dice
 * one slot round the ring, then reparent them so slot 1 holds the enlarged dice whose name is
 * shown. Opening and closing slide the top and bottom panels between offsets of the positions
 * cached in Awake, and closing deactivates the object once the animation time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiceSelectionScreen : MonoBehaviour, IScreenTransition 
{

    /// <summary>
    /// Three slots: index 1 is the centre (selected) one, 0 and 2 are the sides. Each is read with
    /// GetChild(0), so each needs a dice child.
    /// </summary>
    public Transform[] DicePoints;
    /// <summary>
    /// Shared easing curve for both the dice moves and the panel slides; it is sampled with a
    /// progress value that can pass 1 on the last frame.
    /// </summary>
    public AnimationCurve animationCurve;
    public Transform currentSelectedDice;
    public Text diceName;

    public static DiceSelectionScreen instance;
    public RectTransform topPanel;
    public RectTransform bottomPanel;
    public RectTransform middlePanel;

    Vector2 initialTopPanelPosition;
    Vector2 initialBottomPanelPosition;
    Vector3 initialMiddlePanelScale;

    public void OpenThisScreen(float animationTime)
    {
        gameObject.SetActive(true);
        HandleOpenAnimation(animationTime);
    }

    public void CloseThisScreen(float animationTime)
    {
        HandleCloseAnimation(animationTime);
    }
   
    // Use this for initialization
    void Awake () {
        instance = this;
        // Cached once so that open and close offsets are measured from the layout position, not
        // from wherever a previous animation left a panel.
        initialTopPanelPosition = topPanel.anchoredPosition;
        initialBottomPanelPosition = bottomPanel.anchoredPosition;
        initialMiddlePanelScale = middlePanel.localScale;
    }
    void OnEnable()
    {
       
        SetCurrentSelectedDice();
    }
    void OnDisable()
    {
    }

    public void OnDiceLeftButtonPressed()
    {
        // Left rotation: the slot 0 dice goes to slot 2, slot 1 to slot 0, and slot 2 into the
        // centre at 2.5x scale. The Transforms are taken before reparenting, and each move lasts
        // 0.2 s.
        StartCoroutine(MoveDice(DicePoints[0].GetChild(0),DicePoints[2].position,new Vector3(1f,1f,1f),0.2f));
        StartCoroutine(MoveDice(DicePoints[1].GetChild(0), DicePoints[0].position, new Vector3(1f, 1f, 1f), 0.2f)); 
        StartCoroutine(MoveDice(DicePoints[2].GetChild(0), DicePoints[1].position, new Vector3(2.5f, 2.5f, 2.5f), 0.2f));
        // Order matters: reparenting appends the moved dice as the last child, so each slot's
        // original dice stays at index 0 for the next step. After these three steps, slot 1's only
        // child is the dice that came from slot 2.
        DicePoints[0].GetChild(0).parent = DicePoints[2];
        DicePoints[1].GetChild(0).parent = DicePoints[0];
        DicePoints[2].GetChild(0).parent = DicePoints[1];

        SetCurrentSelectedDice();
    }

    public void OnDiceRightButtonPressed()
    {
        // Right rotation mirrors the left one: slot 2 to 0, slot 1 to 2, slot 0 into the centre.
        // The reparenting below relies on the same index-0 rule.
        StartCoroutine(MoveDice(DicePoints[2].GetChild(0), DicePoints[0].position, new Vector3(1f, 1f, 1f), 0.2f));
        StartCoroutine(MoveDice(DicePoints[1].GetChild(0), DicePoints[2].position, new Vector3(1f, 1f, 1f), 0.2f));
        StartCoroutine(MoveDice(DicePoints[0].GetChild(0), DicePoints[1].position, new Vector3(2.5f, 2.5f, 2.5f), 0.2f));
        DicePoints[2].GetChild(0).parent = DicePoints[0];
        DicePoints[1].GetChild(0).parent = DicePoints[2];
        DicePoints[0].GetChild(0).parent = DicePoints[1];

        SetCurrentSelectedDice();
    }

    public Transform GetCurrentDice()
    {
        return currentSelectedDice;
    }

    void HandleOpenAnimation(float animationTime)
    {
        // The top panel rises from 300 units below its cached position; the bottom panel (minus
        // (0,-300)) drops from 300 above its own.
        StartCoroutine(PerformPositionAnimation(topPanel, initialTopPanelPosition - new Vector2(0, 300), initialTopPanelPosition, animationTime));
        StartCoroutine(PerformPositionAnimation(bottomPanel, initialBottomPanelPosition - new Vector2(0, -300), initialBottomPanelPosition, animationTime));
    }

    void HandleCloseAnimation(float animationTime)
    {
        // The top panel moves to 300 above its cached position and the bottom one to 300 below it.
        StartCoroutine(PerformPositionAnimation(topPanel, initialTopPanelPosition, initialTopPanelPosition - new Vector2(0, -300), animationTime));
        StartCoroutine(PerformPositionAnimation(bottomPanel, initialBottomPanelPosition , initialBottomPanelPosition-new Vector2(0, 300), animationTime));
        // Deactivation waits the same time so that the slides finish first; deactivating the
        // object also stops its coroutines.
        StartCoroutine(CloseAfter(animationTime));
    }

    void SetCurrentSelectedDice()
    {
        // The centre slot is the selection; its dice needs a DiceConfig component for the label.
        currentSelectedDice = DicePoints[1].GetChild(0);
        diceName.text = currentSelectedDice.GetComponent<DiceConfig>().diceNAme;
    }

    void DestroyChild(Transform t)
    {
        if (t.childCount > 0)
        {
            Destroy(t.GetChild(0).gameObject);
        }
    }

    IEnumerator MoveDice(Transform dice,Vector3 toPosition,Vector3 toScale,float animationTime)
    {
        float i = 0.0f;
        // With 0.2 s the rate is 5 per second, so at 60 fps i grows about 0.083 a frame and the
        // move takes about 12 frames. A zero time gives an infinite rate and the loop ends after
        // one frame.
        float rate = 1.0f / animationTime;

        Vector3 inititalPosition = dice.position;
        Vector3 inititalScale = dice.localScale;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // There is no final snap, so the end pose is whatever the curve returns for the last
            // i, which is 1 or more.
            dice.position = Vector3.Lerp(inititalPosition, toPosition, animationCurve.Evaluate(i));
            dice.localScale = Vector3.Lerp(inititalScale, toScale, animationCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator ResetDiceRotation(Transform character, float time)
    {
        yield return new WaitForSeconds(time);
        
    }

    IEnumerator PerformPositionAnimation(RectTransform target, Vector2 moveFrom, Vector2 moveTo, float animationTime)
    {
        float i = 0.0f;
        float rate = 1.0f / animationTime;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            target.anchoredPosition = Vector2.Lerp(moveFrom, moveTo, animationCurve.Evaluate(i));
            yield return 0;
        }

    }

    IEnumerator PerformScaleAnimation(RectTransform target, Vector2 scaleFrom, Vector2 scaleTo, float animationTime)
    {
        float i = 0.0f;
        float rate = 1.0f / animationTime;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            target.localScale = Vector3.Lerp(scaleFrom, scaleTo, animationCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator CloseAfter(float animationTime)
    {
        yield return new WaitForSeconds(animationTime);
        gameObject.SetActive(false);
    }
}
