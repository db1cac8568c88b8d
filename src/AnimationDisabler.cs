/*
 * Provides one public method that deactivates the GameObject this component sits on.
 */
using UnityEngine;

public class AnimationDisabler : MonoBehaviour {

    public void DisableObject()
    {
        this.gameObject.SetActive(false);
    }
}
