// Stand-in for Unity's Camera: draws nothing; keeps its settings and converts points between world,
// viewport and screen with a plain perspective projection over the whole Screen.
using UnityEngine.Simulation;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
        public float aspect
        {
            get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
        }

        // The first enabled camera tagged "MainCamera" among the live, active objects.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.LiveObjects())
                {
                    if (!g.activeInHierarchy || !g.CompareTag("MainCamera")) continue;
                    foreach (Camera c in g.GetComponents<Camera>()) if (c.enabled) return c;
                }
                return null;
            }
        }

        // Half the height and width of the view at a distance along the camera's forward axis.
        void HalfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float d = c.z;
            if (Mathf.Abs(d) < 1e-6f) d = d < 0f ? -1e-6f : 1e-6f;
            float hw, hh;
            HalfExtents(d, out hw, out hh);
            return new Vector3(0.5f + c.x / (2f * hw), 0.5f + c.y / (2f * hh), c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(position.z, out hw, out hh);
            Vector3 c = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * c;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // A ray from the camera's eye through the point, starting on the near plane.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
