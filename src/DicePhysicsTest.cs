/*
 * Places this object along the mouse ray from the main camera each frame, at a distance set by the
 * pointer's height on screen. ApplyForce turns a left-button press and release into an impulse on
 * the rigidbody, with direction and size taken from the drag.
 */
using UnityEngine;

public class DicePhysicsTest : MonoBehaviour {
	public Camera mainCam;
	internal Vector3 dragStartVector;
	internal Vector3 dragStopVector;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		MoveOnMouse ();
	}

	public void ApplyForce()
	{
		if (Input.GetMouseButtonDown (0)) {
			dragStartVector = Input.mousePosition;
			// A z of 34 sets how far from the camera the screen point is projected, so both drag
			// ends lie at the same depth.
			dragStartVector.z = 34;
			dragStartVector = mainCam.ScreenToWorldPoint(dragStartVector);
				}
		else if(Input.GetMouseButtonUp(0)){
			dragStopVector = Input.mousePosition;
			dragStopVector.z = 34;
			dragStopVector = mainCam.ScreenToWorldPoint(dragStopVector);
			Vector3 dirVector = (dragStopVector - dragStartVector).normalized;
			// The impulse is five times the drag length in world units. A 2-unit drag gives an
			// impulse of 10.
			Vector3 force = dirVector * Vector3.Distance(dragStopVector,dragStartVector) * 5;
				rigidbody.AddForce(force , ForceMode.Impulse);
				}
	}

	public void MoveOnMouse ()
	{
		Vector3 screenDir = mainCam.ScreenToViewportPoint (Input.mousePosition);
		Ray ray = mainCam.ViewportPointToRay (screenDir);
		dragStopVector = ray.origin + ray.direction.normalized * 500f;
		
		Debug.DrawRay (ray.origin, ray.direction * 500f, UnityEngine.Color.red, 1f, true);
		// Viewport y runs from 0 at the bottom to 1 at the top. Times 40 and clamped to 20..50, it
		// gives a distance of 20 for the lower half, rising to 40 at the top edge.
		transform.position = mainCam.transform.position + ray.direction * Mathf.Clamp (screenDir.y * 40, 20, 50);
	}
}
