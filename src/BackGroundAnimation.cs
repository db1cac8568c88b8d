/*
 * Loops this UI element's anchored position from where it starts toward a fixed offset of (-220,
 * -125), shaped by animationCurve, restarting each time a cycle of animationTime seconds
 * completes.
 */
using UnityEngine;

public class BackGroundAnimation : MonoBehaviour 
{

    public RectTransform backgroundImageTransform;
    public AnimationCurve animationCurve;
    public float animationTime;


    float rate;
    float animationValue;
    Vector2 maxPositionChange;
    Vector2 inititalPosition;
    Vector2 fromPosition;

	void Awake () 
    {
        // Whatever is assigned in the Inspector is replaced here by this object's own
        // RectTransform.
        backgroundImageTransform = GetComponent<RectTransform>();
        inititalPosition = backgroundImageTransform.anchoredPosition;
        maxPositionChange = new Vector2(-220f, -125f);
	}

    void OnEnable()
    {
        rate = 1f / animationTime;
        animationValue = 0f;
    }

	void Update () 
    {
        animationValue += Time.deltaTime * rate;
        backgroundImageTransform.anchoredPosition = Vector2.Lerp(inititalPosition, inititalPosition + maxPositionChange, animationCurve.Evaluate(animationValue));

        // Vector2.Lerp clamps the curve's output to 0..1, so the element never goes past the
        // offset end before the value wraps.
        if(animationValue > 1f)
        {
            animationValue = 0f;
        }
    }
}
