// Stand-in for the Final IK plug-in's FullBodyBipedIK: a component whose solver keeps its effectors' settings; no IK is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    /// <summary>The full-body solver's effectors; their bones are the rig's, set by the scene.</summary>
    [System.Serializable]
    public class IKSolverFullBodyBiped
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKEffector leftFootEffector = new IKEffector();
        public IKEffector rightFootEffector = new IKEffector();
        public IKEffector leftThighEffector = new IKEffector();
        public IKEffector rightThighEffector = new IKEffector();
    }

    /// <summary>One effector: its bone, target position and rotation, offsets and weight, kept as set.</summary>
    [System.Serializable]
    public class IKEffector
    {
        public Transform bone;
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 positionOffset = Vector3.zero;
        public Quaternion planeRotationOffset = Quaternion.identity;
        public float rotationWeight;
    }
}
