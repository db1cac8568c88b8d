// Stand-in for the NGUI plug-in's UIToggle: a component that keeps its value and group; UIToggle.current is the toggle last changed;
// a tap (OnClick) changes the value and calls the method wired to a change.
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

    // The inspector's On Value Change wiring: the method that a change calls on the target.
    public MonoBehaviour onChangeTarget;
    public string onChangeMethod;

    // A tap: a toggle of a group turns on and the others of its group off; a lone toggle flips.
    void OnClick()
    {
        if (group != 0 && toggleValue) return;
        if (group != 0)
            foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                if (other.group == group) other.toggleValue = false;
        value = !toggleValue;
        if (onChangeTarget != null) onChangeTarget.SendMessage(onChangeMethod);
    }
}
