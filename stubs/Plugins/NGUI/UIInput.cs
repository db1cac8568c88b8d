// Stand-in for the NGUI plug-in's UIInput: a text-entry component, here with nothing but its GameObject.
using UnityEngine;

public class UIInput : MonoBehaviour
{
}
