// Stand-in for the Audio Toolkit plug-in's AudioObject: the component that stands for one playing audio ID; it sounds nothing.
using UnityEngine;

/// <summary>Counts as playing from AudioController.Play until Stop; stopping destroys its GameObject.</summary>
public class AudioObject : MonoBehaviour
{
    public string audioID;
    public float volume = 1f;
    internal bool playing;

    public bool IsPlaying()
    {
        return playing && this != null;
    }

    public void Stop()
    {
        if (!playing) return;
        playing = false;
        Destroy(gameObject);
    }
}
