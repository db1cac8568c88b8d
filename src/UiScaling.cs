/*
 * Grows x and y scale by scaleIncrement per second; the two-argument Vector3 sets z scale to 0.
 */
using UnityEngine;

public class UiScaling : MonoBehaviour
{
    public float scaleIncrement;

    void Update ()
    {
        transform.localScale = new Vector3(transform.localScale.x + scaleIncrement * Time.deltaTime, transform.localScale.y + scaleIncrement * Time.deltaTime);
	}
}
