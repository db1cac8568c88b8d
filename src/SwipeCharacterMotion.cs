using UnityEngine;

/// <summary>
/// Rotates the character around the up axis while dragging, then keeps spinning with a decaying
/// speed after a quick flick.
/// </summary>
public class SwipeCharacterMotion : MonoBehaviour
{
    private Vector2 startPos,direction;
    private bool directionChosen;
    private float distance; // distance travelled from start position to end position
    private float startTime,timeDifference;
    private float lerpSpeed;
    private float directionX;
    private float yVelocity = 0;
    public float smoothTime = 0.8f;
    public float lerpControlerValue = 7.0f;
    private Vector3 axis = Vector3.up;
	
	// Update is called once per frame
	void Update () {
        if(Input.touchCount > 0){
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                // record touch position , direction chosen flag and record time
                case TouchPhase.Began:
                    startPos = touch.position;
                    directionChosen = false;
                    startTime = Time.time;
                    break;

                // update the start position while the touch is stationary
                case TouchPhase.Stationary:
                    // Resetting startPos here means the flick distance is measured from the last
                    // pause.
                    startPos = touch.position;
                    break;

                // rotate the character while the touch is moving
                case TouchPhase.Moved:
                    // Horizontal drag turns the character by 5 degrees per pixel of delta.
                    float valueToRotate = touch.deltaPosition.x * 5;
                    transform.Rotate(axis, -valueToRotate);
                    break;

                // touching has ended
                case TouchPhase.Ended:
                    // calculate the time difference 
                    timeDifference = Time.time - startTime;
                    // if the touch is travelled the distance of 0.5 units or touchtime is 1.5 seconds, dont count them as direction
                    if(Vector2.Distance(startPos , touch.position) < 0.5f || timeDifference > 1.5f )
                    {
                        break;
                    }
                    //  if the condition not satisfied,set the boolean
                    directionChosen = true;
                    // evaluate the distance to evaluate the lerpspeed
                    directionX = touch.position.x - startPos.x;
                    // lerp speed is evaluated
                    lerpSpeed = directionX / timeDifference / lerpControlerValue;
                    break;

            }
        }

        //  keep the lerpspeed in between the 100 and -100
        lerpSpeed = Mathf.Clamp(lerpSpeed, -100, 100);
        //  if chosen direction then smoothly decrese the speed values
        if (directionChosen)
        {
            // SmoothDamp eases the speed toward 0 over about smoothTime, using yVelocity as its
            // state between frames.
            lerpSpeed = Mathf.SmoothDamp(lerpSpeed, 0, ref yVelocity, smoothTime);
            // The spin is applied once per frame, so its speed depends on the frame rate.
            transform.Rotate(axis, -lerpSpeed);
        }
	}
}
