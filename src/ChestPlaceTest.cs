/*
 * Pins a UI RectTransform over the current player each frame. The main camera projects the
 * player's world position to the screen, and the UI camera maps that point back into world space.
 */
using UnityEngine;

public class ChestPlaceTest : MonoBehaviour {

	public RectTransform uiObj;
	public Camera uiCam;
	public Camera mainCamera;
	// Use this for initialization
	void Start () {
	
		mainCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
	
		SnapPosition ();
	}

	public void SnapPosition ()
	{
		Vector3 objPos = GameManager.Instance.currentPlayer.thisTransform.position;
		Vector3 objScreenPos = mainCamera.WorldToScreenPoint (objPos);
		objScreenPos = uiCam.ScreenToWorldPoint (objScreenPos);
		uiObj.position = objScreenPos;
	}
}
