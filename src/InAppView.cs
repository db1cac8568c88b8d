using UnityEngine;

public class InAppView : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only logs the requested amount; no purchase is made here.
    /// </summary>
    public void OnPurchaseCandies(int candiesToBuy)
    {
        Debug.Log("Candies To Buy : " + candiesToBuy);
    }

    public void OnBack()
    {
        this.gameObject.SetActive(false);
    }
}
