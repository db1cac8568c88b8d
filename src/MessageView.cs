/*
 * Shows a modal message with an optional callback for its OK button. Hiding animates out and hides
 * the model at once, then after one second calls the base hide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MessageView : BaseView
{
	public Text messageText;
	public AnimationHelper animHelper;
	public GameObject model;
	System.Action positiveAction;
	Coroutine hideRoutine;
	void Start()
	{
		gameObject.SetActive(false);
	}

	public override void ShowView(string message)
	{
		if (hideRoutine != null) StopCoroutine(hideRoutine);
		// Clearing the callback means a plain message can't run an action left over from an
		// earlier message.
		positiveAction = null;
		messageText.text = message;	
		base.ShowView(message);
		model.SetActive(true);
		animHelper.AnimateIn();
	}

	public void ShowViewWithAction(string message,System.Action action =null)
	{
		// Stopping a pending delayed hide keeps it from closing this new message a second later.
		if (hideRoutine != null) StopCoroutine(hideRoutine);
		positiveAction = action;
		messageText.text = message;
		base.ShowView(message);
		model.SetActive(true);
		animHelper.AnimateIn();
	}

	public override void HideView()
	{
		animHelper.AnimateOut();
		model.SetActive(false);
		if (hideRoutine != null) StopCoroutine(hideRoutine);
		hideRoutine = StartCoroutine(HideByDelay());
	}
	IEnumerator HideByDelay()
	{
		yield return new WaitForSeconds(1.0f);
		base.HideView();
	}

	public void OnMessageOK()
	{
		// The view starts hiding before the callback runs, so the callback may show a follow-up message.
		HideView();
		if (positiveAction != null)
		{
			positiveAction();
		}
	}
	public void RestartScene()
	{
		// Reloads the scene at build index 0.
		Application.LoadLevel(0);
	}
}
