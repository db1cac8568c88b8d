// Stand-in for the Audio Toolkit plug-in's AudioController: a scene component that plays nothing, keeps categories and volumes, and remembers what "plays".
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's audio controller. Its static Instance is set when it wakes (the first one to wake stays,
/// as a singleton). Categories are the scene's data; one asked for by name that the scene did not list
/// is added with volume 1. Playing an audio ID gives an AudioObject that counts as playing until it is
/// stopped or destroyed; playing an ID that is still playing restarts that same object, so one-shot
/// sounds, which never end here, do not pile up.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance { get; private set; }

    public List<AudioCategory> AudioCategories = new List<AudioCategory>();
    public float Volume = 1f;

    readonly Dictionary<string, AudioObject> playing = new Dictionary<string, AudioObject>();
    string currentMusicID;

    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    void OnDestroy()
    {
        if (ReferenceEquals(Instance, this)) Instance = null;
    }

    /// <summary>The category of that name (added if the scene did not list it).</summary>
    public AudioCategory _GetCategory(string name)
    {
        foreach (AudioCategory c in AudioCategories)
            if (c != null && c.Name == name) return c;
        AudioCategory added = new AudioCategory(name);
        AudioCategories.Add(added);
        return added;
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, null);
    }

    /// <summary>Starts the audio ID as a child of parentObj (or of the controller) and returns its AudioObject.</summary>
    public static AudioObject Play(string audioID, Transform parentObj)
    {
        AudioController c = Current("Play " + audioID);
        return c == null ? null : c.StartAudio(audioID, parentObj);
    }

    /// <summary>Stops the music that plays and plays this audio ID as the music.</summary>
    public static AudioObject PlayMusic(string audioID)
    {
        AudioController c = Current("PlayMusic " + audioID);
        if (c == null) return null;
        if (c.currentMusicID != null && c.currentMusicID != audioID) c.StopID(c.currentMusicID);
        c.currentMusicID = audioID;
        return c.StartAudio(audioID, null);
    }

    public static bool Stop(string audioID)
    {
        AudioController c = Current("Stop " + audioID);
        return c != null && c.StopID(audioID);
    }

    /// <summary>Stops at once: there is no sound to fade out.</summary>
    public static bool Stop(string audioID, float fadeOutLength)
    {
        return Stop(audioID);
    }

    public static bool IsPlaying(string audioID)
    {
        AudioController c = Current("IsPlaying " + audioID);
        return c != null && c.Find(audioID) != null;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController c = Current("SetCategoryVolume " + name);
        if (c != null) c._GetCategory(name).Volume = volume;
    }

    public static void SetGlobalVolume(float volume)
    {
        AudioController c = Current("SetGlobalVolume");
        if (c != null) c.Volume = volume;
    }

    static AudioController Current(string call)
    {
        if (Instance == null) Debug.LogWarning("AudioController: no AudioController in the scene (" + call + ")");
        return Instance;
    }

    AudioObject Find(string audioID)
    {
        AudioObject o;
        if (!playing.TryGetValue(audioID, out o)) return null;
        if (o == null || !o.playing) { playing.Remove(audioID); return null; }
        return o;
    }

    AudioObject StartAudio(string audioID, Transform parentObj)
    {
        AudioObject o = Find(audioID);
        if (o == null)
        {
            GameObject go = new GameObject("AudioObject:" + audioID);
            o = go.AddComponent<AudioObject>();
            playing[audioID] = o;
        }
        o.transform.SetParent(parentObj != null ? parentObj : transform, false);
        o.playing = true;
        return o;
    }

    bool StopID(string audioID)
    {
        AudioObject o = Find(audioID);
        if (audioID == currentMusicID) currentMusicID = null;
        if (o == null) return false;
        o.Stop();
        return true;
    }
}
