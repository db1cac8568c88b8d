/*
 * Moves the object each frame to (5,5,5), with the chosen axis scaled by sin(time).
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour {
    /// <summary>
    /// Must be 0, 1 or 2, or the Vector3 indexer throws.
    /// </summary>
    public int axis;

    void Update () {
        Vector3 pos = new Vector3(5,5,5);
        pos[axis] *= Mathf.Sin(Time.time);
        transform.position = pos;
    }
}
