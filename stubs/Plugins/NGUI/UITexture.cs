// Stand-in for the NGUI plug-in's UITexture: a component that keeps its texture and draws nothing.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}
