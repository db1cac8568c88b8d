using UnityEngine;

/// <summary>
/// Holds only empty Start and Update methods; it has no behaviour of its own.
/// </summary>
public class CameraOrbitMechanism : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
