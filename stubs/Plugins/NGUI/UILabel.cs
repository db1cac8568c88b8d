// Stand-in for the NGUI plug-in's UILabel: a component that keeps its text and draws nothing.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
