using UnityEngine;

public class RotateAroundAxesOnly : MonoBehaviour {
    public Vector3 rotatetAxes;
    public float speed;

	// Update is called once per frame
	void Update ()
    {
        // Adds speed × axes in degrees every frame, so the rotation rate depends on the frame
        // rate.
        transform.localRotation = Quaternion.Euler(transform.localEulerAngles + rotatetAxes * speed);
    }
}
