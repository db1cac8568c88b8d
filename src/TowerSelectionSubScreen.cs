/*
 * Runs a carousel of towers: left and right presses step an index through towerList's children and
 * slide the list to show the chosen one. currentSelectedTower is kept in step, and others read it
 * through the static instance.
 */
using UnityEngine;
using System.Collections;

public class TowerSelectionSubScreen : MonoBehaviour
{
    public Transform towerList;
    public AnimationCurve animationCurve;
    public Transform currentSelectedTower;
    public static TowerSelectionSubScreen instance;

    /// <summary>
    /// One index step moves the list 336 units along local x, in the positive direction.
    /// </summary>
    private Vector3 displacementAmount = new Vector3(336f, 0, 0);
    private int towerCount = 0;
    private Vector3 initialTowerListPosition;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        initialTowerListPosition = towerList.localPosition;
    }

    public void OnLeftButtonPressed()
    {
        if (towerCount > 0)
        {
            towerCount--;
            StartCoroutine(AnimateTowerList(0.3f));
            SetCurrentSelectedTower();
        }
    }

    public void OnRightButtonPressed()
    {
        if (towerCount < towerList.childCount - 1)
        {
            towerCount++;
            StartCoroutine(AnimateTowerList(0.3f));
            SetCurrentSelectedTower();
        }
    }

    public Transform GetCurrentTower()
    {
        return currentSelectedTower;
    }

    void SetCurrentSelectedTower()
    {
        currentSelectedTower = towerList.GetChild(towerCount);
    }


    IEnumerator AnimateTowerList(float animationTime)
    {
        float timeCount = 0;
        float rate = 1 / animationTime;
        Vector3 initialPosition = towerList.localPosition;
        // Measured from the Start position, so index 3 lands at initial x plus 1008. The slide
        // begins from the list's current position and lasts about 0.3 s.
        Vector3 toPosition = initialTowerListPosition + (displacementAmount * towerCount);
        while (timeCount < 1)
        {
            timeCount += rate * Time.deltaTime;
            towerList.localPosition = Vector3.Lerp(initialPosition, toPosition, animationCurve.Evaluate(timeCount));
            yield return 0;
        }
    }
}
