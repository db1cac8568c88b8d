// Stand-in for the NGUI plug-in's SpringPanel: a component that keeps its target and strength; nothing scrolls.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
}
