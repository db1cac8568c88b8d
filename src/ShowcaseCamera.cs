/*
 * Orbits and zooms a camera rig from touch input. Each frame it reads input, eases the rig's
 * rotation toward a target that a drag pushes, and eases the child camera's local z to zoom. Drag
 * length sets an orbit speed and the pinch factor sets a zoom speed, and both decay by
 * orbitDamping. Initialize must run before Update, because it creates the input module and caches
 * the transform.
 */
using UnityEngine;

public class ShowcaseCamera : MonoBehaviour
{
    //Settings
    public float orbitDamping = 10.0f;
    public float clampAngle = 80.0f;
    public float zoomIntensity = 50.0f;
    public Camera viewCamera;

    //Input module
    internal IUSerInput userInput;

    //Internals
    internal Vector3 cameraOrbitAngularVelocity;
    internal float orbitSpeed;
    internal float pinchSpeed;

    internal Transform thisTransform;
    internal Rigidbody thisRigidBody;
    private Vector3 targetRotation;

    internal Vector3 targetFocusPoint;
    internal float targetZoomFactor;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    // Update is called once per frame
    void Update()
    {
        ProcessUserInput();
        SmoothCameraOrbit();
        ProcessPinching();

    }

    //Get the input from the right input method
    public void ProcessUserInput()
    {
        if (userInput.UserInteraction())
        {
            if (!userInput.IsPinching())
            {
                ProcessMouseOrbit();
            }
            else
            {
                // targetZoomFactor keeps its sign to give the zoom direction in ProcessPinching.
                // pinchSpeed is its size scaled by zoomIntensity.
                targetZoomFactor = userInput.GetPinchFactor();
                pinchSpeed = Mathf.Abs(targetZoomFactor * zoomIntensity);
                targetFocusPoint = userInput.GetTargetZoomPosition();
            }
        }
        if(Input.GetKey(KeyCode.UpArrow) ){

            // Arrow keys ease the rig toward a point 10 units above or below, with x and z of
            // zero, so holding a key also pulls the rig toward the world's vertical axis.
            transform.position = Vector3.Lerp(transform.position, new Vector3(0,transform.position.y+10.0f,0), Time.deltaTime);
        }
        else if(Input.GetKey(KeyCode.DownArrow) ){

            transform.position = Vector3.Lerp(transform.position, new Vector3(0,transform.position.y-10.0f,0), Time.deltaTime);
        }
    }

    public void ProcessMouseOrbit()
    {
        Vector3 delta = userInput.GetSlideDirection();
        float dragLength = delta.magnitude;

        // Direction and length are split: the normalized drag picks the axes and the length
        // becomes orbitSpeed. Horizontal drag turns the rig around y and vertical drag turns it
        // around x.
        delta = delta.normalized;
        orbitSpeed = dragLength;
        cameraOrbitAngularVelocity.y = -delta.x;
        cameraOrbitAngularVelocity.x = delta.y;
    }

    public void SmoothCameraOrbit()
    {
        orbitSpeed = Mathf.Lerp(orbitSpeed, 0, Time.deltaTime * orbitDamping);

        // E.g. a 20 pixel drag sets orbitSpeed to 20, which is damped toward 0 first, so the
        // target lies a little under 20 degrees away on the dragged axis.
        targetRotation = thisTransform.localEulerAngles + (cameraOrbitAngularVelocity * orbitSpeed);

        //clamping the up and down camera
        targetRotation.x = Mathf.Clamp(targetRotation.x, 5.0f, clampAngle);
        // Pitch is clamped between 5 and clampAngle before easing, so the eased rotation stays
        // within those limits.
        thisTransform.localEulerAngles = Vector3.Lerp(thisTransform.localEulerAngles, targetRotation, Time.deltaTime);
    }

    public void ProcessPinching()
    {
        if (pinchSpeed > 0)
        {
            pinchSpeed = Mathf.Lerp(pinchSpeed, 0, Time.deltaTime * orbitDamping);
            // Local z is eased toward the current z minus the zoom factor times zoomIntensity and
            // clamped to -400 through -50. x and y are set to zero.
            viewCamera.transform.localPosition = new Vector3(0, 0, Mathf.Clamp(Mathf.Lerp(viewCamera.transform.localPosition.z, viewCamera.transform.localPosition.z - (targetZoomFactor * zoomIntensity), Time.deltaTime * pinchSpeed), -400.0f, -50.0f));
        }
    }

    private void Initialize()
    {
        cameraOrbitAngularVelocity = Vector3.zero;
        orbitSpeed = 0.0f;
        thisTransform = transform;
        pinchSpeed = 0.0f;
        // The touch module is created here in every case.
        userInput = new MobileInputModule();
    }
}
