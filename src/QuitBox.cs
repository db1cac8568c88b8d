/*
 * Quit dialog: confirming exits the application, declining hides the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitBox : BaseView {

    public void OnQuit()
    {
        Application.Quit();
    }

    public void OnNo()
    {
        base.HideView();
    }

}
