// Stand-in for the NGUI plug-in's UIPanel: a component that keeps its alpha (0 to 1) and draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float panelAlpha = 1f;

    public float alpha
    {
        get { return panelAlpha; }
        set { panelAlpha = Mathf.Clamp01(value); }
    }
}
