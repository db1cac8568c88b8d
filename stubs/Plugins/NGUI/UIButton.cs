// Stand-in for the NGUI plug-in's UIButton: UIButton.current is the button being clicked, which the host sets for a tap.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;
}
