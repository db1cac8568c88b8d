/*
 * Spins this object about its local y axis at speed degrees per second.
 */
using UnityEngine;
public class StairsTest : MonoBehaviour
{
    public float speed = 30f;

    void Update()
    {
        transform.Rotate(0f, speed * Time.deltaTime, 0f);
    }
}
