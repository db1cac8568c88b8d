/*
 * Shows and hides an animated loading overlay. Show calls set the text, activate the object and
 * run ControllerIn, which fades the panel in and pops each loader image in with a growing delay.
 * HideLoadingScreen runs ControllerOut, which shrinks the images, fades the panel and then
 * deactivates the object. OnCancel, from Escape or the cancel button, runs any stored callback and
 * deactivates at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingScreen : MonoBehaviour {

	public Text loadingText;
	public Image[] loaderImages;
	public CanvasGroup thisPanel;
	public GameObject cancelButton;
	public AnimationCurve alphaCurve;
	public AnimationCurve scaleCurve;
	public AnimationCurve middleCurve;
	public AnimationCurve rotationCurve;

	System.Action cancelCallback;

	/// <summary>
	/// Set by HideLoadingScreen and cleared when ControllerOut finishes or a Show call cancels it.
	/// </summary>
	bool hiding;

	void Update()
	{
		// Update runs only while the object is active, so Escape cancels only while the screen is
		// shown.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnCancel();
		}
	}

	void OnEnable()
	{
		SoundManager.soundInstance.PlayLoadingMusic();
	}

	public void ShowLoadingScreen()
	{
		cancelButton.SetActive(true);
		loadingText.text = "Loading...";
		// Coroutines cannot start on an inactive object, so the intro starts only after
		// activation; repeat calls while shown and not fading out just change the text.
		if (!gameObject.activeSelf || hiding)
		{
			// Stopping all coroutines here cancels a running ControllerOut before it can
			// deactivate the object.
			StopAllCoroutines();
			hiding = false;
			gameObject.SetActive(true);
			StartCoroutine(ControllerIn());
		}
	}

	public void ShowLoadingScreen(string msg)
	{
		cancelButton.SetActive(true);
		loadingText.text = msg;
		if (!gameObject.activeSelf || hiding)
		{
			StopAllCoroutines();
			hiding = false;
			gameObject.SetActive(true);
			StartCoroutine(ControllerIn());
		}
	}

	public void ShowLoadingScreen(string msg,System.Action cancelCallback)
	{
		loadingText.text = msg;
		if (!gameObject.activeSelf || hiding)
		{
			StopAllCoroutines();
			hiding = false;
			gameObject.SetActive(true);
			StartCoroutine(ControllerIn());
		}
		this.cancelCallback = cancelCallback;
		cancelButton.SetActive(true);
	}

	public void HideLoadingScreen()
	{
		if (gameObject.activeSelf)
		{
			hiding = true;
			StartCoroutine(ControllerOut());
		}
		cancelButton.SetActive(false);
	}

	public void OnCancel()
	{
		if (cancelCallback != null)
		{
			cancelCallback();
		}
		gameObject.SetActive(false);
		SoundManager.soundInstance.PlayAsBackGroundMusic();
	}
	IEnumerator ControllerIn()
	{
		StartCoroutine(FadeIn());
		for (int i = 0; i < loaderImages.Length; i++)
		{
			// The waits add up, so the first four images start at 0, 0.075, 0.225 and 0.45
			// seconds.
			yield return new WaitForSeconds(0.075f * i);
			StartCoroutine(FadeEachIn(loaderImages[i].rectTransform));
		}
	}

	IEnumerator ControllerOut()
	{
		for (int i = 0; i < loaderImages.Length; i++)
		{
			yield return new WaitForSeconds(0.075f * i);
			StartCoroutine(FadeEachOut(loaderImages[i].rectTransform));
		}
		// Yielding on the nested coroutine waits for the fade to end before deactivating.
		yield return StartCoroutine(FadeOut());
		hiding = false;
		gameObject.SetActive(false);
	}

	IEnumerator FadeIn()
	{
		// A rate of 2 per second brings i to 1 in about half a second.
		float rate = 2;
		float i=0;
		while(i<1)
		{
			i+=rate*Time.deltaTime;
			thisPanel.alpha = alphaCurve.Evaluate(i);
			yield return 0;
		}
	}

	IEnumerator FadeEachIn(RectTransform target)
	{
		float rate = 1;
		float i=0;
		Vector3 fromScale= Vector3.one*0.01f;
		Vector3 middleScale= Vector3.one*1.3f;
		Vector3 rot=Vector3.zero;
		Vector3 fromRotation= new Vector3(0,20,0);
		while(i<1)
		{
			i+=rate*Time.deltaTime;
			// middleCurve adds up to 1.3 times its value on top of full size, while scaleCurve
			// moves the scale from the tiny start toward that target.
			target.localScale= Vector3.Lerp(fromScale,Vector3.one+middleScale*middleCurve.Evaluate(i),scaleCurve.Evaluate(i));
			// Using the current z as the end value leaves z untouched once rotationCurve reaches
			// 1, while y swings from 20 degrees to 0.
			rot.z = target.localEulerAngles.z;
			target.localEulerAngles = Vector3.Lerp(fromRotation,rot,rotationCurve.Evaluate(i));
			yield return 0;
		}
	}

	IEnumerator FadeOut()
	{
		float rate = 2;
		float i=0;
		while(i<1)
		{
			i+=rate*Time.deltaTime;
			thisPanel.alpha = 1 - alphaCurve.Evaluate(i);
			yield return 0;
		}
	}

	IEnumerator FadeEachOut(RectTransform target)
	{
		float rate = 2;
		float i=0;
		Vector3 fromScale= Vector3.one;
		Vector3 middleScale= Vector3.one*4;

		while(i<1)
		{
			i+=rate*Time.deltaTime;
			target.localScale = Vector3.Lerp(Vector3.one*0.1f+middleScale*middleCurve.Evaluate(i),fromScale,scaleCurve.Evaluate(1-i));
			yield return 0;
		}
	}
}
