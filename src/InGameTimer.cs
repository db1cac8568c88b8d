using UnityEngine;

public class InGameTimer : MonoBehaviour {

    public UILabel timerLabel;


    /// <summary>
    /// Set in Start, so it stays null for any caller that runs before Start.
    /// </summary>
    public static InGameTimer instance;

	// Use this for initialization
	void Start () {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () {
        
	}


    public void activeTimer()
    {
        
    }

    public void deactiveTimer()
    {
        
    }

}
