using UnityEngine;
using System.Collections;

public class CharacterSelectionView : MonoBehaviour {

    public Transform spotLight;
    public GameObject[] characters;

	void Start () {
	
	}

    void OnEnable() {
        
    }

	void Update () {
	
	}

    public void OnSelectGirlCharacter() {
        StartCoroutine(RotateAnObject(spotLight, new Vector3(0, -45, 0), 0.5f));
        // Girl is stored as index 1 and boy as 0.
        DataManager.Instance.selectedCharacterIndex = 1;
    }

    public void OnSelectBoyCharacter() {
        StartCoroutine(RotateAnObject(spotLight, new Vector3(0, 405, 0), 0.5f));
        DataManager.Instance.selectedCharacterIndex = 0;
    }

    public void OnBack() {
        gameObject.SetActive(false);
    }

    IEnumerator RotateAnObject(Transform objectToMove, Vector3 targetRotation, float time = 0.5f) {
        float i = 0.0f;
        Vector3 tempRotation = objectToMove.eulerAngles;

        // A gap over 90 degrees skips the animation and leaves the spotlight where it is; 405 for
        // the boy is the same heading as 45, which keeps the two targets 90 apart.
        if(Vector3.Distance(tempRotation, targetRotation) > 90f) {
            i = 1;
        }

        while (i < 1.0f) {
            // Increment i by the next time step as a fraction of time.
            i += Time.deltaTime / time;
            // Set the rotation proportionally between the original and target rotations.
            objectToMove.eulerAngles = Vector3.Lerp(tempRotation, targetRotation, i);
            // The coroutine pauses here and continues from here in the next update cycle.
            yield return 0;
        }
    }
}
