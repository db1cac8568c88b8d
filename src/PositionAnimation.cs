/*
 * Makes a UI element bob back and forth. Each frame it advances a 0-to-1 phase and lerps the
 * element between its rest position minus distanceAmount and plus distanceAmount through
 * animationCurve. Disabling snaps the element back to rest.
 */
using UnityEngine;

public class PositionAnimation : MonoBehaviour {

	public RectTransform thisImageRectTransform;
	public AnimationCurve animationCurve;
	public float animationTime;
	public Vector2 distanceAmount;

	private float rate;
	private float animationValue;
	private Vector2 inititalPosition;
	private Vector2 toPosition;
	private Vector3 fromPosition;
	
	void Awake(){
		thisImageRectTransform = GetComponent<RectTransform>();
		inititalPosition = thisImageRectTransform.anchoredPosition;
		fromPosition  = inititalPosition - distanceAmount;
		toPosition = inititalPosition + distanceAmount;
		rate = 1f / animationTime;
	}

	void OnEnable(){
		animationValue = 0;
	}

	void OnDisable(){
		thisImageRectTransform.anchoredPosition = inititalPosition;
	}

	void Update(){
		animationValue += Time.deltaTime * rate;
		thisImageRectTransform.anchoredPosition = Vector2.Lerp(fromPosition, toPosition, animationCurve.Evaluate(animationValue));
		// The phase resets to 0 instead of carrying over. A phase of 1.02 restarts at 0, and the
		// extra 0.02 is dropped.
		if(animationValue > 1f){
            animationValue = 0;
		}
	}
}
