/*
 * Steps through three towers with arrow buttons. It slides the tower parent to a position
 * proportional to the selected index and updates which arrows can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerSelectionView : MonoBehaviour {

    public Transform towerParent;
    public int avgDistanceForParentMove;
    public Button leftArrow;
    public Button rightArrow;
    int currentTower;
    int maxNumberOfTower = 3;
	void OnEnable () {
        EnableDisableArrow();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnRightArrow()
    {
        // The index stays within 0 to maxNumberOfTower - 1. At either end the move still runs, to
        // the same position.
        if (currentTower<maxNumberOfTower-1)
        {
            currentTower++;
            
        }
        // Target x is the index times avgDistanceForParentMove, e.g. 2 × 300 gives 600. The scale
        // target is one.
        UIManager2.instance.MoveAnObject(towerParent, new Vector3(avgDistanceForParentMove * currentTower, 0, 0), Vector3.one, 0.5f);
        EnableDisableArrow();
    }
    public void OnLeftArrow()
    {
        if (currentTower>0)
        {
            currentTower--;
             
        }
        UIManager2.instance.MoveAnObject(towerParent, new Vector3(avgDistanceForParentMove * currentTower, 0, 0), Vector3.one, 0.5f);
        EnableDisableArrow();
    }
    public void OnBack()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only the middle case enables both arrows. Each end case changes just the arrow at that end.
    /// </summary>
    void EnableDisableArrow()
    {
        if (currentTower == 0)
        {
            leftArrow.interactable = false;
        }
        else if (currentTower == maxNumberOfTower-1)
        {
            rightArrow.interactable = false;
        }
        else
        {
            leftArrow.interactable = true;
            rightArrow.interactable = true;
        }
    }
}
