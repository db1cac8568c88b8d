/*
 * A yes/no dialog. Each ShowView variant stores the callbacks and the message text, then activates
 * the view. OnYes runs the stored positive action, while OnNo and OnClose run the negative one,
 * and each then hides the view. A null action means the button only hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmationView : BaseView
{

    public Text messageText;
    System.Action positiveAction;
    System.Action negativeAction;
    public Text title_Text;

    public void ShowView(string message, Action positiveAction = null, Action negativeAction = null)
    {
        title_Text.text = "Confirmation";
        this.positiveAction = positiveAction;
        this.negativeAction = negativeAction;
        // The label shows the message in upper case, but the base call receives the unchanged
        // string.
        messageText.text = message.ToUpper();
        base.ShowView(message);
    }

    public void ShowViewWithTitle(string title, string message, System.Action positiveAction = null, System.Action negativeAction = null)
    {
        title_Text.text = title;
        title_Text.text = title;
        this.positiveAction = positiveAction;
        this.negativeAction = negativeAction;
        messageText.text = message.ToUpper();
        base.ShowView(message);
    }

    /// <summary>
    /// The title and negativeAction are left as the previous call set them, so OnNo or OnClose can
    /// still run an earlier callback.
    /// </summary>
    public void ShowViewWithAction(string message, Action action = null)
    {
        positiveAction = action;
        messageText.text = message;
        base.ShowView(message);
    }


    public void OnYes()
    {
        if (positiveAction != null)
        {
            positiveAction();
        }
        HideView();
    }

    public void OnNo()
    {
        if (negativeAction != null)
        {
            negativeAction();
        }
        HideView();
    }

    public void OnClose()
    {
        if (negativeAction != null)
        {
            negativeAction();
        }
        HideView();
    }
}
