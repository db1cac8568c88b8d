/*
 * Logs the width and height of the inner image's rect each time the object is enabled.
 */
using UnityEngine;

public class TestWidth : MonoBehaviour {
	public UnityEngine.UI.Image inner;

	void OnEnable () {
		Debug.Log ("Width : " + inner.rectTransform.rect.width + " | Height : " + inner.rectTransform.rect.height);
	}
}
