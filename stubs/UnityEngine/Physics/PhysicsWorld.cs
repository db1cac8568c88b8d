// Part of the engine stand-in: the plain physics that moves Rigidbodies. Each physics step (the
// engine's Engine.PhysicsStep, in steps of Time.fixedDeltaTime of scaled time) an awake,
// non-kinematic body takes its pending forces, gravity and angular drag, moves by its velocity and
// turns by its angular velocity. The ground is the horizontal plane y = GroundHeight: a body reaching it
// stops falling (a fast one bounces a little), friction slows its sliding and spinning, and once
// nearly still it settles: its rotation snaps to the nearest of the 24 axis-aligned orientations
// (so one face of a die points up), its velocities become zero and it sleeps. The body's size is
// that of its BoxCollider or SphereCollider, else of a cube of side 1 scaled by its transform. A
// body sliding on the ground also tumbles over as it slides and keeps the rest of its spin, so where
// a thrown die stops turning follows from how fast and how it was thrown.
// Each step also sends OnTriggerEnter, as Unity does, when the position of an active character
// controller comes into a trigger box or sphere collider: to the controller's scripts with the
// trigger, and to the trigger's scripts with the controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Simulation
{
    public static class PhysicsWorld
    {
        // The height of the ground plane (the host may move it under a scene's table).
        public static float GroundHeight = 0f;

        const float AngularDrag = 0.05f;        // per second
        const float MaxAngularVelocity = 7f;    // radians per second
        const float Bounciness = 0.3f;
        const float BounceSpeed = 2f;           // slower falls do not bounce
        const float Friction = 0.15f;           // sliding deceleration is Friction * gravity
        const float GroundDamping = 0.5f;       // per second, on sliding and spinning on the ground
        const float SpinFriction = 8f;          // radians per second per second, on the ground
        const float RollGrip = 10f;             // per second: how fast a sliding body takes up rolling
        const float RestSpeed = 0.1f;
        const float RestSpin = 0.3f;

        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static float pending;
        static Quaternion[] orientations;

        internal static void Add(Rigidbody body)
        {
            lock (bodies) bodies.Add(body);
            Attach();
        }

        // (Re)attaches the step to the engine: Engine.Reset clears its handlers.
        internal static void Attach()
        {
            Engine.PhysicsStep -= Step;
            Engine.PhysicsStep += Step;
        }

        static void Step()
        {
            float fixedStep = Time.fixedDeltaTime;
            if (fixedStep <= 0f) return;
            pending += Time.unscaledDeltaTime * Time.timeScale;
            int steps = 0;
            while (pending >= fixedStep - 1e-6f && steps < 10) { pending -= fixedStep; steps++; }
            if (steps == 10) pending = 0f;
            if (steps == 0) return;
            Triggers();

            Rigidbody[] all;
            lock (bodies) all = bodies.ToArray();
            var live = new HashSet<GameObject>(Engine.LiveObjects());
            foreach (Rigidbody b in all)
            {
                if (b.isDestroyed || b.gameObject == null || !live.Contains(b.gameObject))
                {
                    lock (bodies) bodies.Remove(b);
                    continue;
                }
                if (!b.gameObject.activeInHierarchy) continue;
                for (int i = 0; i < steps; i++) Move(b, fixedStep);
            }
        }

        // The trigger colliders each character controller's position was in at the last step.
        static readonly Dictionary<CharacterController, HashSet<Collider>> inside = new Dictionary<CharacterController, HashSet<Collider>>();

        static void Triggers()
        {
            var controllers = new List<CharacterController>();
            var triggers = new List<Collider>();
            foreach (GameObject g in Engine.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    CharacterController cc = c as CharacterController;
                    Collider t = c as Collider;
                    if (cc != null) { if (cc.enabled && !cc.isDestroyed) controllers.Add(cc); }
                    else if (t != null && t.isTrigger && t.enabled && (t is BoxCollider || t is SphereCollider)) triggers.Add(t);
                }
            }
            foreach (CharacterController gone in inside.Keys.Where(k => k.isDestroyed).ToArray()) inside.Remove(gone);
            foreach (CharacterController cc in controllers)
            {
                Vector3 p = cc.transform.position;
                var now = new HashSet<Collider>(triggers.Where(t => Contains(t, p)));
                HashSet<Collider> before;
                if (!inside.TryGetValue(cc, out before)) before = new HashSet<Collider>();
                inside[cc] = now;
                foreach (Collider t in now.Where(t => !before.Contains(t)).ToArray())
                {
                    cc.gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
                    if (t && t.gameObject) t.gameObject.SendMessage("OnTriggerEnter", cc, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // Whether a point is inside a box or sphere collider, in the collider's own space.
        static bool Contains(Collider c, Vector3 point)
        {
            Vector3 local = c.transform.InverseTransformPoint(point);
            BoxCollider box = c as BoxCollider;
            if (box != null)
            {
                Vector3 d = local - box.center, h = box.size * 0.5f;
                return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y && Mathf.Abs(d.z) <= h.z;
            }
            return local.magnitude <= 0.5f;     // a sphere collider's radius
        }

        static void Move(Rigidbody b, float dt)
        {
            Transform t = b.transform;
            if (b.m_Kinematic)
            {
                b.m_VelocityChange = b.m_Acceleration = b.m_AngularVelocityChange = b.m_AngularAcceleration = Vector3.zero;
                return;
            }
            if (b.m_Sleeping)
            {
                if (t.position == b.m_RestPosition && t.rotation == b.m_RestRotation) return;
                b.m_Sleeping = false;
            }

            Vector3 v = b.m_Velocity + b.m_VelocityChange + b.m_Acceleration * dt;
            Vector3 w = b.m_AngularVelocity + b.m_AngularVelocityChange + b.m_AngularAcceleration * dt;
            b.m_VelocityChange = b.m_Acceleration = b.m_AngularVelocityChange = b.m_AngularAcceleration = Vector3.zero;
            v += Physics.gravity * dt;
            w *= Mathf.Clamp01(1f - AngularDrag * dt);
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            Constrain(b.constraints, ref v, ref w);

            Vector3 p = t.position + v * dt;
            Quaternion r = t.rotation;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) r = (Quaternion.AngleAxis(angle, w.normalized) * r).normalized;

            float below = Below(b, r);
            bool onGround = p.y - below <= GroundHeight;
            if (onGround)
            {
                p.y = GroundHeight + below;
                if (v.y < 0f) v.y = -v.y > BounceSpeed ? -v.y * Bounciness : 0f;
                float g = Physics.gravity.magnitude;
                Vector3 slide = new Vector3(v.x, 0f, v.z);
                float speed = slide.magnitude;
                if (speed > 0f) slide *= Mathf.Max(0f, speed - Friction * g * dt) / speed;
                slide *= Mathf.Clamp01(1f - GroundDamping * dt);
                v = new Vector3(slide.x, v.y, slide.z);
                float spin = w.magnitude;
                if (spin > 0f) w *= Mathf.Max(0f, spin - SpinFriction * dt) / spin;
                w *= Mathf.Clamp01(1f - GroundDamping * dt);
                // The ground's grip tumbles a sliding body over, about the axis across its slide; the
                // spin about the other axes is kept, as a die's is on its bounces.
                Vector3 roll = Vector3.Cross(Vector3.up, slide) / Mathf.Max(below, 0.05f);
                if (roll != Vector3.zero)
                {
                    Vector3 across = roll.normalized;
                    float turning = Vector3.Dot(w, across);
                    w += across * (Mathf.Lerp(turning, roll.magnitude, Mathf.Clamp01(RollGrip * dt)) - turning);
                }
                Constrain(b.constraints, ref v, ref w);
            }

            t.position = p;
            t.rotation = r;
            b.m_Velocity = v;
            b.m_AngularVelocity = w;

            if (onGround && Horizontal(v) < RestSpeed && Mathf.Abs(v.y) < RestSpeed && w.magnitude < RestSpin) Settle(b);
        }

        static float Horizontal(Vector3 v) { return new Vector3(v.x, 0f, v.z).magnitude; }

        // Comes to rest on a face: the nearest axis-aligned orientation, standing on the ground.
        static void Settle(Rigidbody b)
        {
            Transform t = b.transform;
            bool freeRotation = (b.constraints & RigidbodyConstraints.FreezeRotation) == 0;
            Quaternion r = freeRotation ? Nearest(t.rotation) : t.rotation;
            Vector3 p = t.position;
            p.y = GroundHeight + Below(b, r);
            t.rotation = r;
            t.position = p;
            b.Sleep();
        }

        static void Constrain(RigidbodyConstraints c, ref Vector3 v, ref Vector3 w)
        {
            if (c == RigidbodyConstraints.None) return;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
        }

        // The size of the body along its own axes, in world units.
        internal static Vector3 Size(Rigidbody b)
        {
            Vector3 scale = b.gameObject == null ? Vector3.one : b.transform.lossyScale;
            scale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            BoxCollider box = b.gameObject == null ? null : b.GetComponent<BoxCollider>();
            if (box != null) return Vector3.Scale(box.size, scale);
            SphereCollider sphere = b.gameObject == null ? null : b.GetComponent<SphereCollider>();
            if (sphere != null) return Vector3.one * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
            return scale;
        }

        // How far the body's lowest point is below its position, turned by the rotation.
        static float Below(Rigidbody b, Quaternion r)
        {
            Vector3 scale = b.transform.lossyScale;
            Vector3 center = Vector3.zero;
            BoxCollider box = b.GetComponent<BoxCollider>();
            SphereCollider sphere = box == null ? b.GetComponent<SphereCollider>() : null;
            if (box != null) center = box.center;
            float centerHeight = (r * Vector3.Scale(center, scale)).y;
            Vector3 half = Size(b) * 0.5f;
            if (sphere != null) return half.x - centerHeight;
            float reach = Mathf.Abs((r * Vector3.right).y) * half.x + Mathf.Abs((r * Vector3.up).y) * half.y + Mathf.Abs((r * Vector3.forward).y) * half.z;
            return reach - centerHeight;
        }

        // The one of the 24 rotations that align a cube's axes with the world's axes nearest to r.
        static Quaternion Nearest(Quaternion r)
        {
            if (orientations == null)
            {
                var list = new List<Quaternion>();
                for (int x = 0; x < 4; x++)
                    for (int y = 0; y < 4; y++)
                        for (int z = 0; z < 4; z++)
                        {
                            Quaternion q = Quaternion.Euler(90f * x, 90f * y, 90f * z);
                            bool known = false;
                            foreach (Quaternion k in list) if (Mathf.Abs(Quaternion.Dot(k, q)) > 0.999f) { known = true; break; }
                            if (!known) list.Add(q);
                        }
                orientations = list.ToArray();
            }
            Quaternion best = r;
            float bestDot = -1f;
            foreach (Quaternion q in orientations)
            {
                float d = Mathf.Abs(Quaternion.Dot(q, r));
                if (d > bestDot) { bestDot = d; best = q; }
            }
            return best;
        }
    }
}
