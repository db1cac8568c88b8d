using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up panel that shows a single message.
/// </summary>
public class InformationView : MonoBehaviour 
{
    public Text informationText;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetInformationText(string infoText)
    {
        informationText.text = infoText;
    }

    public void OnOK()
    {
        // Only logs; the panel stays open.
        Debug.Log("ON OK");
    }
}
