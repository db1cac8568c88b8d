// Stand-in for the Audio Toolkit plug-in's AudioObject: the component that stands for one playing audio ID; it sounds nothing.
using UnityEngine;

/// <summary>Counts as playing from AudioController.Play until Stop; stopping destroys its GameObject.</summary>
public class AudioObject : MonoBehaviour
{
    internal bool playing;

    public void Stop()
    {
        if (!playing) return;
        playing = false;
        Destroy(gameObject);
    }
}
