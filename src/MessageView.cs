using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MessageView : BaseView
{
	public Text messageText;
	public AnimationHelper animHelper;
	public GameObject model;
	System.Action positiveAction;
	void Start()
	{
		gameObject.SetActive(false);
	}

	public override void ShowView(string message)
	{
		// Clears any earlier callback so that pressing OK on a plain message cannot run a stale
		// action.
		positiveAction = null;
		messageText.text = message;	
		base.ShowView(message);
		model.SetActive(true);
		animHelper.AnimateIn();
	}

	public void ShowViewWithAction(string message,System.Action action =null)
	{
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
		StartCoroutine(HideByDelay());
	}
	IEnumerator HideByDelay()
	{
		// Lets AnimateOut play for one second before base.HideView runs.
		yield return new WaitForSeconds(1.0f);
		base.HideView();
	}

	public void OnMessageOK()
	{
		// The callback runs before the view starts hiding.
		if (positiveAction != null)
		{
			positiveAction();
		}
		HideView();
	}
	public void RestartScene()
	{
		Application.LoadLevel(0);
	}
}
