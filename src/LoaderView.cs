/*
 * Shows a loading overlay with a message and loading music, and brings the loader images in one
 * after another. Hiding plays the images' exit animation and switches back to background music.
 * The object is deactivated only when the exit coroutine finishes, not through the base hide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoaderView : BaseView
{

	public Text loadingText;
	public Image[] loaderImages;
	public AnimationCurve scaleCurve;
	public AnimationCurve middleCurve;
	public AnimationCurve rotationCurve;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.H))
		{
			HideView();
		}
	}
	public void SetLoadingText(string text)
	{
		loadingText.text = text;
	}
	public override void ShowView(string message)
	{
		loadingText.text = message;
		// Stopping coroutines first cancels a running hide, so its later SetActive(false) can't
		// close a view that was just shown.
		StopAllCoroutines();
		base.ShowView(message);
		StartCoroutine(ControllerIn());
		SoundManager.soundInstance.PlayLoadingMusic();

	}
	public override void HideView()
	{

		StartCoroutine(ControllerOut());

		SoundManager.soundInstance.PlayAsBackGroundMusic();

	}

	IEnumerator ControllerIn()
	{
		for (int i = 0; i < loaderImages.Length; i++)
		{
			// The waits add up, so image 0 starts at once, image 1 after 0.075 s, image 2 after
			// 0.225 s and image 3 after 0.45 s.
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
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}

	IEnumerator FadeEachIn(RectTransform target)
	{
		float rate = 1f;
		float i = 0.0f;
		Vector3 fromScale = Vector3.one * 0.01f;
		Vector3 middleScale = Vector3.one * 1.3f;
		Vector3 rot = Vector3.zero;
		Vector3 fromRotation = new Vector3(0f, 20, 0f);
		while (i < 1.0f)
		{
			i += rate * Time.deltaTime;
			// Over about one second the scale grows from 0.01 toward 1 plus 1.3 times middleCurve,
			// with scaleCurve setting the blend at each step.
			target.localScale = Vector3.Lerp(fromScale, Vector3.one + middleScale * middleCurve.Evaluate(i), scaleCurve.Evaluate(i));
			rot.z = target.localEulerAngles.z;
			// The y tilt goes from 20 degrees to 0, while the current z rotation is kept.
			target.localEulerAngles = Vector3.Lerp(fromRotation, rot, rotationCurve.Evaluate(i));
			yield return 0;
		}
	}
	IEnumerator FadeEachOut(RectTransform target)
	{
		// A rate of 2 makes each exit about half a second long, which the 0.5 s wait after the
		// loop covers before deactivation.
		float rate = 2f;
		float i = 0.0f;
		Vector3 fromScale = Vector3.one;
		Vector3 middleScale = Vector3.one * 4f;
		while (i < 1.0f)
		{
			i += rate * Time.deltaTime;
			target.localScale = Vector3.Lerp(Vector3.one * 0.1f + middleScale * middleCurve.Evaluate(i), fromScale, scaleCurve.Evaluate(1 - i));
			yield return 0;
		}
	}
}
