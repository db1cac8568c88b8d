/*
 * Slides the top bar between its resting position and 200 units above it, and opens the player
 * profile panel on request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelTopBar: MonoBehaviour {

	RectTransform thisRectTransform;
	Vector3 hidePosition;

	void Awake()
	{
		thisRectTransform = GetComponent<RectTransform> ();
		hidePosition = Vector3.up * 200;
	}

	public void OnShowProfile()
	{
		MainUIManager.instance.panelPlayerProfile.gameObject.SetActive(true);
	}

	public void HideTopBar(){
		StartCoroutine (RectTransformAnimation (Vector3.zero, hidePosition, 0.5f));
	}
				
	public void ShowTopBar(){
		StartCoroutine (RectTransformAnimation (hidePosition, Vector3.zero, 0.5f));
	}

	IEnumerator RectTransformAnimation(Vector3 fromPosition, Vector3 toPosition, float time = 0.5f)
	{
		float i = 0.0f;
		while(i<1.0f)
		{
			// i can pass 1 on the last frame, but Vector3.Lerp clamps, so the bar ends exactly at
			// toPosition.
			i+=Time.deltaTime/time;
			thisRectTransform.localPosition = Vector3.Lerp (fromPosition, toPosition, i);
			yield return 0;
		}
	}
}
