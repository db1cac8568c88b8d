/*
 * Spins the object by speed times axis degrees every frame.
 */
using UnityEngine;

public class RotateOnLoad : MonoBehaviour {
	public float speed;
	public Vector3 axis;
	void Update () {
		// This ignores Time.deltaTime, so the spin is faster at higher frame rates.
		transform.Rotate(speed*axis);
	}
}
