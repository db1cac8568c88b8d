// Stand-in for Unity's colliders (Collider, BoxCollider, SphereCollider) and CharacterController:
// data holders; nothing collides and no collision message is sent. A box or sphere collider gives a
// Rigidbody its size when it rests on the ground. CharacterController.Move moves the transform; a
// character controller whose position comes into a trigger box or sphere gets OnTriggerEnter (see
// PhysicsWorld).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider { }

    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public CharacterController() { Simulation.PhysicsWorld.Attach(); }

        // Nothing is there to stand on; a move that does not go up counts as pressed to the ground.
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        // Moves the transform by the motion; an inactive or disabled controller does not move.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            transform.position += motion;
            isGrounded = motion.y <= 0f;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
    }
}
