// Stand-in for Unity's Standard Assets ScreenOverlay image effect: a camera component that keeps its intensity and draws nothing.
using UnityEngine;

public class ScreenOverlay : MonoBehaviour
{
    public float intensity = 1f;
}
