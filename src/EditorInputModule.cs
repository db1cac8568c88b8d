/*
 * Provides the user input interface with mouse and scroll wheel. A held left button means a drag
 * and any scroll counts as a pinch. The previous mouse position is kept so each call gives a
 * frame-to-frame drag delta.
 */
using UnityEngine;

public class EditorInputModule : IUSerInput
{
    internal Vector3 prevMousePosition;
    internal Vector3 targetFocusPoint;

    public bool UserInteraction()
    {
        if (Input.GetMouseButton(0) || IsPinching())
        {
            return true;
        }

        // Tracking the cursor while idle makes the first drag frame start from where the cursor is
        // now.
        prevMousePosition = Input.mousePosition;
        return false;
    }

    public bool IsPinching()
    {
        if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0)
        {
            targetFocusPoint = Input.mousePosition;
            targetFocusPoint.z = 10.0f;
            return true;
        }
        return false;
    }

    public Vector3 GetSlideDirection()
    {
        Vector3 delta = prevMousePosition - Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            prevMousePosition = Input.mousePosition;
        }
        return delta;
    }

    public float GetPinchFactor()
    {
        // Negated, so scrolling forward gives a negative zoom factor.
        return -Input.GetAxis("Mouse ScrollWheel");
    }

    public Vector3 GetTargetZoomPosition()
    {
        return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }
}
