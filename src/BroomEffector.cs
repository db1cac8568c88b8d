/*
 * Stores references to its own transform and to the left and right hand, foot, elbow and knee
 * targets. It has no behaviour.
 */
using UnityEngine;

public class BroomEffector : MonoBehaviour {

    public Transform thisTransform;
    public Transform lHandTarget;
    public Transform rHandTarget;
    public Transform lFeetTarget;
    public Transform rFeetTarget;
    public Transform lElbowTarget;
    public Transform rElbowTarget;
    public Transform lKneeTarget;
    public Transform rKneeTarget;
}
