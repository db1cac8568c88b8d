/*
 * Tracks whether a door is open and plays door sounds at the first child's position, so the object
 * needs at least one child.
 */
using UnityEngine;

public class DorrAnimationController : MonoBehaviour {
    public bool isDoorOpen;
    void OnDoorOpen()
    {
        isDoorOpen = true;
        SoundManager.soundInstance.DoorOpen(transform.GetChild(0));
    }
	public void DoorCameraShake()
	{
		CameraScenematic.instance.ShakeCameraFor(2f,0.35f);
		SoundManager.soundInstance.DoorClose (transform.GetChild (0));
        isDoorOpen = false;
    }
}
