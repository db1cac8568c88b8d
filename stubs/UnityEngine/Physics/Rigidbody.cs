// Stand-in for Unity's Rigidbody: a body moved each physics step by its velocity, forces and
// torques, with gravity and angular drag, until it comes to rest on the ground plane (see
// UnityEngine.Simulation.PhysicsWorld); its rotation turns with its angular velocity. Nothing else
// collides with it.
using UnityEngine.Simulation;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public class Rigidbody : Component
    {
        // State, in world space.
        internal Vector3 m_Velocity;
        internal Vector3 m_AngularVelocity;     // radians per second
        internal bool m_Sleeping;
        internal bool m_Kinematic;
        // Changes to apply at the next step: velocity changes, and accelerations over the step.
        internal Vector3 m_VelocityChange, m_Acceleration;
        internal Vector3 m_AngularVelocityChange, m_AngularAcceleration;
        // Where the body was put to sleep: moving it from there wakes it.
        internal Vector3 m_RestPosition;
        internal Quaternion m_RestRotation;
        float m_Mass = 1f;

        public Rigidbody() { PhysicsWorld.Add(this); }

        public float mass { set { m_Mass = Mathf.Max(value, 1e-7f); } }
        public RigidbodyConstraints constraints { get; set; }
        // Unity computes it from the colliders; here it is that of a solid box of the body's size
        // (see PhysicsWorld.Size).
        public Vector3 inertiaTensor
        {
            get
            {
                Vector3 s = PhysicsWorld.Size(this);
                float x2 = s.x * s.x, y2 = s.y * s.y, z2 = s.z * s.z;
                return new Vector3(y2 + z2, x2 + z2, x2 + y2) * (m_Mass / 12f);
            }
        }

        public bool isKinematic
        {
            get { return m_Kinematic; }
            set { if (m_Kinematic == value) return; m_Kinematic = value; WakeUp(); }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; if (value != Vector3.zero) WakeUp(); }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; if (value != Vector3.zero) WakeUp(); }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = m_AngularVelocity = Vector3.zero;
            m_VelocityChange = m_Acceleration = m_AngularVelocityChange = m_AngularAcceleration = Vector3.zero;
            if (gameObject != null) { m_RestPosition = transform.position; m_RestRotation = transform.rotation; }
        }
        public void WakeUp() { m_Sleeping = false; PhysicsWorld.Attach(); }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
                default: m_VelocityChange += force; break;
            }
            WakeUp();
        }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_AngularAcceleration += ApplyInverseInertia(torque); break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocityChange += ApplyInverseInertia(torque); break;
                default: m_AngularVelocityChange += torque; break;
            }
            WakeUp();
        }

        // A torque divided by the inertia about the body's own axes.
        Vector3 ApplyInverseInertia(Vector3 torque)
        {
            Quaternion r = transform.rotation;
            Vector3 local = Quaternion.Inverse(r) * torque;
            Vector3 i = inertiaTensor;
            local = new Vector3(local.x / Mathf.Max(i.x, 1e-7f), local.y / Mathf.Max(i.y, 1e-7f), local.z / Mathf.Max(i.z, 1e-7f));
            return r * local;
        }
    }
}
