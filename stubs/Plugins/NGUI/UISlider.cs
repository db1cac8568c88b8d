// Stand-in for the NGUI plug-in's UISlider: a component that keeps its value (0 to 1) and draws nothing.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float sliderValue = 1f;

    public float value
    {
        get { return sliderValue; }
        set { sliderValue = Mathf.Clamp01(value); }
    }
}
