// Stand-in for the NGUI plug-in's UIToggle: a component that keeps its value and group; UIToggle.current is the toggle last changed.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose value was set last (NGUI's toggle being notified); the host may also set it.</summary>
    public static UIToggle current;

    public int group;
    bool toggleValue;

    public bool value
    {
        get { return toggleValue; }
        set { toggleValue = value; current = this; }
    }
}
