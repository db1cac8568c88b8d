// Stand-in for the Frost Effect camera image effect (an Asset Store plug-in): a camera component that draws nothing.
using UnityEngine;

public class FrostEffect : MonoBehaviour
{
}
