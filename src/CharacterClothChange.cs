/*
 * Lets the player cycle through character outfits, showing one at a time and storing the chosen
 * index in DataManager. On enable it restores the saved index, activates that outfit and slides
 * clothParent to the matching offset. The arrow handlers step the index with wraparound, slide the
 * parent, then activate the new outfit.
 */
using UnityEngine;

public class CharacterClothChange : MonoBehaviour {

    public Transform clothParent;
    public float averageXPositionForMove;
    public int totalNumberOfClothes;
    public GameObject[] characterClothes;
    [HideInInspector]
    public int currentCloth;
    bool isCurrentlyMoving;

    void OnEnable() {
        currentCloth = DataManager.Instance.currentCloth;
        SetCharacterCloth(currentCloth);
        // The offset is the spacing times the index; for example, spacing 3 and index 2 gives x =
        // 6.
        UIManager2.instance.MoveAnObject(clothParent, new Vector3(averageXPositionForMove * currentCloth, 0, 0), Vector3.one, 0.5f);
    }

	void Update () {
	
	}

    public void OnRightArrow() {
        isCurrentlyMoving = true;
        currentCloth++;
        // Stepping past the last outfit wraps back to the first.
        if (currentCloth == totalNumberOfClothes) {
            currentCloth = 0;
        }
        UIManager2.instance.MoveAnObject(clothParent, new Vector3(averageXPositionForMove * currentCloth, 0, 0), Vector3.one, 0.5f);
        SetCharacterCloth(currentCloth);
    }

    public void OnLeftArrow() {
        isCurrentlyMoving = true;
        currentCloth--;
        if (currentCloth < 0) {
            currentCloth = totalNumberOfClothes - 1;
        }
        UIManager2.instance.MoveAnObject(clothParent, new Vector3(averageXPositionForMove * currentCloth, 0, 0), Vector3.one, 0.5f);
        SetCharacterCloth(currentCloth);
    }

    void SetCharacterCloth(int currentClothIndex) {
        for (int i = 0; i < characterClothes.Length; i++) {
            characterClothes[i].SetActive(false);
        }
        DataManager.Instance.currentCloth = currentClothIndex;
        // The index must lie inside characterClothes, or this lookup throws.
        characterClothes[currentClothIndex].SetActive(true);
    }
}
