using UnityEngine;

/// <summary>
/// Follows a target's position, keeping the given offset from it (the board's turn marker over
/// the current player).
/// </summary>
public class PositionObserver : MonoBehaviour {

	public Transform target;
	public Vector3 offset;

	public void SetTarget (Transform newTarget) {
		target = newTarget;
		LateUpdate();
	}

	void LateUpdate () {
		if (target != null) {
			transform.position = target.position + offset;
		}
	}
}
