using UnityEngine;

public class LadderAnimationControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last ladder to wake is the one every caller reaches.
    /// </summary>
    public static LadderAnimationControl Instance;
    /// <summary>
    /// Changed only by OnLadderOpen and OnLadderClose.
    /// </summary>
    public bool isOpen;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnLadderOpen()
    {
        isOpen = true;
    }

    public void OnLadderClose()
    {
        isOpen = false;
    }

    public void PlayLadderSound()
    {
    }

}
