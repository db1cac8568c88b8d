/*
 * Provides the same input interface for touch screens. One touch is a slide, two or more is a
 * pinch, and changes in finger distance become a signed zoom factor. UserInteraction should run
 * first each frame, because it records the start positions when the first touch begins.
 */
using UnityEngine;

public class MobileInputModule : IUSerInput
{
    internal Vector2 prevMousePosition;
    internal Vector3 targetFocusPoint;
    internal Vector2 startTouchLeft;
    internal Vector2 startTouchRight;
    internal float prevDistance;

    public bool UserInteraction()
    {
        if (Input.touchCount > 0 || IsPinching())
        {
            MaintainTouchPhase();
            return true;
        }

        return false;
    }

    public bool IsPinching()
    {
        if (Input.touchCount > 1)
        {
            targetFocusPoint = Input.mousePosition;
            // z is set to 10 so ScreenToWorldPoint returns a point 10 units in front of the
            // camera.
            targetFocusPoint.z = 10.0f;
            return true;
        }
        return false;
    }

    public Vector3 GetSlideDirection()
    {
        // The delta is the previous position minus the current one, so dragging right gives a
        // negative x.
        Vector2 delta = prevMousePosition - Input.touches[0].position;
        if (Input.touchCount > 0)
        {
            prevMousePosition = Input.touches[0].position;
        }
        return delta;
    }

    public float GetPinchFactor()
    {
        // Returns the current finger distance itself, not the change in distance. It is positive
        // when the fingers close in, negative when they spread and 0 when unchanged. E.g.
        // prevDistance 200 and now 180 gives 180; a next frame at 190 gives -190.
        float currentDistanceFromOrigin = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);

        if (prevDistance > currentDistanceFromOrigin)
        {
            prevDistance = currentDistanceFromOrigin;
            return currentDistanceFromOrigin;
        }
        else if (prevDistance < currentDistanceFromOrigin)
        {
            prevDistance = currentDistanceFromOrigin;
            return -currentDistanceFromOrigin;
        }

        return 0;
    }

    public Vector3 GetTargetZoomPosition()
    {
        return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }

    public void MaintainTouchPhase()
    {
        // Only the Began phase does any work; the other phases are listed with no action.
        switch (Input.touches[0].phase)
        {
            case TouchPhase.Began:
                prevMousePosition = Input.touches[0].position;
                startTouchLeft = Input.touches[0].position;
                if (Input.touchCount > 1)
                {
                    startTouchRight = Input.touches[1].position;
                }
                break;
            case TouchPhase.Canceled: break;
            case TouchPhase.Ended: break;
            case TouchPhase.Moved: break;
            case TouchPhase.Stationary: break;
        }
    }
}
