// Stand-in for the NGUI plug-in's UIButton: UIButton.current is the button being clicked; no NGUI button is clicked here, so it stays null.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;
}
