/*
 * Opens the popup panels: it activates the loading or information panel and passes on its text and
 * callbacks.
 */
using UnityEngine;

public class PopUpView : MonoBehaviour {

    public LoadingProgressBarView panelProgress;
    public InformationView panelInformation;

	// Use this for initialization
	void Start () 
    {
	    
	}

    public void ShowLoadingProgressBarPanel(string tipText, System.Action[] actionToPerform)
    {
        // Activate first: OnEnable starts the dots animation, and the coroutine in StartLoading
        // cannot start on an inactive object.
        panelProgress.gameObject.SetActive(true);
        panelProgress.StartLoading(actionToPerform);
        panelProgress.SetTipForGameText(tipText);
    }

    public void ShowLoaderPanel(string infoText)
    {

    }

    public void ShowInformationPanel(string infoText)
    {
        panelInformation.gameObject.SetActive(true);
        panelInformation.SetInformationText(infoText);
    }

    public void ShowConfirmationPanel(string infoText, ButtonType buttonType)
    {
        
    }
}
