using UnityEngine;

/// <summary>
/// Spins its object every frame by speed, in degrees per second about each local axis.
/// </summary>
public class Rotator : MonoBehaviour {

	public Vector3 speed;

	void Update () {
		transform.Rotate(speed * Time.deltaTime);
	}
}
