// Stand-in for Unity's Physics queries: the world's gravity; ray casts and overlaps find nothing
// (there are no colliders to hit), so they return false or empty arrays.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Transform transform { get { return null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;

        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
    }
}
