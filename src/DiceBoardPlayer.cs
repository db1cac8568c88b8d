using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the outfit chosen in DataManager by index into clothesRef.
/// </summary>
public class DiceBoardPlayer : MonoBehaviour {

    public List<GameObject> clothesRef;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void SetupCloth()
    {
        // Only switches the chosen outfit on; any outfit shown earlier stays active.
        clothesRef[DataManager.Instance.currentCloth].SetActive(true);
    }
}
