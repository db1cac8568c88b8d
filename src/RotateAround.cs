/*
 * Orbits this object around the winning position and, once the game is finished, moves the camera
 * toward it and lets clicks cycle which cracker decoration is active.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
public class RotateAround : MonoBehaviour
{

    public static RotateAround rotateInstance;
    public Transform target;
    public GameObject camera;
    public GameObject[] crackersList;
    public GameObject fixedAnimations;
    public GameObject directionalLight;
    public int decorationNo;
    Color ambientLight;
    private bool fireWorksStarted;
    GameObject crackers;
    // Use this for initialization
    void Start()
    {
        rotateInstance = this;
        ambientLight = RenderSettings.ambientLight;
        // Starts at -1 so the first click selects index 0.
        decorationNo = -1;
    }


    // Update is called once per frame
    void Update()
    {
        RotateCamera();
        CheckForGameFinish();
    }
    void CheckForGameFinish()
    {
        if (GameManager.Instance.isFinished)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Wraps around, for example with three entries clicks give 0, 1, 2, 0. Every entry
                // is deactivated before the chosen one is turned on, so only one stays active.
                decorationNo = decorationNo + 1;
                if (decorationNo >= crackersList.Length)
                {
                    decorationNo = 0;
                }
                for (int i = 0; i < crackersList.Length; i++)
                {
                    crackersList[i].SetActive(false);
                }
                crackersList[decorationNo].SetActive(true);

            }
            // Turns off the cinematic camera mode so it does not fight these direct position
            // writes.
            camera.GetComponent<CameraScenematic>().cameraMode = CameraScenematic.CameraMode.None;
            // Moves 0.6 × deltaTime of the remaining distance each frame, an easing that slows as
            // it nears.
            camera.transform.position = Vector3.Lerp(camera.transform.position,transform.position,0.6f*Time.deltaTime);
            CameraForWinPosition();
            camera.transform.LookAt(new Vector3(0, 155, 0));

        }
    }
    void CameraForWinPosition()
    {

        // Once the player reaches the win point, the ambient light is dimmed, the directional
        // light is turned off and the camera snaps onto this transform.
        if (CharacterControl.Instance.reachedWinPoint)
        {
            RenderSettings.ambientLight = new Color(0.176f, 0.176f, 0.176f);
            directionalLight.SetActive(false);
            camera.transform.position = this.transform.position;
        }
    }
    void RotateCamera()
    {
        // Turns 0.2 degrees per call with no deltaTime, so the orbit speed depends on frame rate.
        this.transform.RotateAround(GameManager.Instance.winingPos.position, Vector3.up, 0.2f);
        this.transform.LookAt(GameManager.Instance.winingPos);
    }
    private void StartFireWorks()
    {
        this.crackers.SetActive(true);
        this.fireWorksStarted = true;
        camera.GetComponent<Camera>().nearClipPlane = 7;
    }


}
