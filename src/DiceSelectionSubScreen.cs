/*
 * Runs a carousel of dice: left and right presses step an index through diceList's children and
 * slide the list to show the chosen die. currentSelectedDice tracks the choice, and other scripts
 * read it through GetCurrentDice on the static instance.
 */
using UnityEngine;
using System.Collections;

public class DiceSelectionSubScreen : MonoBehaviour
{
    public Transform diceList;
    public AnimationCurve animationCurve;
    public Transform currentSelectedDice;
    public static DiceSelectionSubScreen instance;

    /// <summary>
    /// One index step moves the list 3 units along local z.
    /// </summary>
    private Vector3 displacementAmount = new Vector3(0,0,3f);
    private int diceCount = 0;
    private Vector3 initialDiceListPosition;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        initialDiceListPosition = diceList.localPosition;
    }

    public void OnLeftButtonPressed()
    {
        if (diceCount > 0)
        {
            diceCount--;
            StartCoroutine(AnimateDiceList(0.3f));
            SetCurrentSelectedDice();
        }
    }

    public void OnRightButtonPressed()
    {
        if (diceCount < diceList.childCount - 1)
        {
            diceCount++;
            StartCoroutine(AnimateDiceList(0.3f));
            SetCurrentSelectedDice();
        }
    }

    public Transform GetCurrentDice()
    {
        return currentSelectedDice;
    }

    void SetCurrentSelectedDice()
    {
        currentSelectedDice = diceList.GetChild(diceCount);
    }

    IEnumerator AnimateDiceList(float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        Vector3 initialPosition = diceList.localPosition;
        // Measured from the position captured in Start, so index 2 lands at initial z plus 6. Each
        // slide starts from wherever the list is now and takes about 0.3 s.
        Vector3 toPosition = initialDiceListPosition + (displacementAmount * diceCount);
        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            diceList.localPosition = Vector3.Lerp(initialPosition, toPosition, animationCurve.Evaluate(timeCount));
            yield return 0;
        }
    }
}
