/*
 * Moves this object in a straight line from startPoint to endPoint, eased by animationCurve,
 * taking animationTime seconds per pass and then jumping back to startPoint to repeat.
 */
using UnityEngine;

public class CameraUIMotion : MonoBehaviour 
{
    public Transform startPoint;
    public Transform endPoint;
    public AnimationCurve animationCurve;
    public float animationTime;

    Transform cameraTransform;
    float curveVariable;
    float rate;

	void Start () 
    {
        cameraTransform = transform;
        rate = 1f / animationTime;
	}

    void Update()
    {
        // Position is set before advancing, so the first frame shows the curve's value at 0.
        transform.position = Vector3.Lerp(startPoint.position, endPoint.position, animationCurve.Evaluate(curveVariable));
        curveVariable += rate * Time.deltaTime;

        if(curveVariable > 1f)
        {
            curveVariable = 0f;
        }
    }
}
