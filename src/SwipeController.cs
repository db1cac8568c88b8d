/*
 * Turns a mouse press and release into horizontal swipe events. Each event carries the
 * press-to-release distance in pixels and the seconds held. Update polls Swipe every frame, and
 * listeners subscribe to the static events.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour
{
    public delegate void SwipeAction(float magnitude, float time);
    public static event SwipeAction OnSwipeRight;
    public static event SwipeAction OnSwipeLeft;
    public static event SwipeAction OnSwipeUp;
    public static event SwipeAction OnSwipeDown;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    private float startTime;
    private float timeDifference;
    private float timeCount;

    void Update()
    {
        Swipe();
    }

    public void Swipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startTime = Time.time;
            // Zeroed on the press frame and then accumulated below, so at release it holds the
            // time since the press.
            timeCount = 0f;
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            // Normalizing makes the thresholds angle-based: a release within 30 degrees of
            // horizontal counts. A drag of (-100, 40) becomes about (-0.93, 0.37) and raises
            // OnSwipeLeft. Each event fires only when it has a subscriber.
            currentSwipe.Normalize();

            //swipe left
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && OnSwipeLeft != null)
            {
                // The magnitude passed is the distance from the press point to the release point.
                OnSwipeLeft(Vector2.Distance(firstPressPos, secondPressPos), timeCount);
            }
            //swipe right
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && OnSwipeRight!= null)
            {
                OnSwipeRight(Vector2.Distance(firstPressPos, secondPressPos), timeCount);
            }
        }
        // timeCount grows each frame and is reset on each press.
        timeCount += Time.deltaTime;
    }
}
