using UnityEngine;

/// <summary>
/// Circles the camera around targetMap and keeps looking at it. UIController enables this after the
/// tower camera move.
/// </summary>
public class CameraMapOrbiter : MonoBehaviour
{
    public Transform targetMap;
    public float speed = 30f;
    // Use this for initialization
    void Start()
    {

    }
			
	// Update is called once per frame
	void Update ()
    {
        // Rotates speed degrees per second around the world up axis. 30 makes one full circle in
        // 12 seconds.
        transform.RotateAround(targetMap.position, new Vector3(0, 1, 0), speed * Time.deltaTime);
        transform.LookAt(targetMap.position);
	}
}
