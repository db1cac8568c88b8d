// Stand-in for the Audio Toolkit plug-in's AudioCategory: a named volume that the AudioController keeps.
[System.Serializable]
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;

    public AudioCategory(string name) { Name = name; }
}
