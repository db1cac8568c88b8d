// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// LineRenderer, TrailRenderer) and MeshFilter: data holders that draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        // The instance id of the renderer that made the instanced materials: a clone of this renderer
        // (fields copied) makes its own instances on first use, as Unity does.
        int m_InstancedBy;

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public bool receiveShadows { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                else m_SharedMaterials = (Material[])m_SharedMaterials.Clone();
                m_SharedMaterials[0] = value;
                m_InstancedBy = 0;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_InstancedBy = 0; }
        }

        // Unity's renderer.material: this renderer's own copy of its first material, made on first use.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_InstancedBy = GetInstanceID(); }
        }

        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; m_InstancedBy = GetInstanceID(); }
        }

        void Instance()
        {
            if (m_InstancedBy == GetInstanceID()) return;
            Material[] own = new Material[m_SharedMaterials.Length];
            for (int i = 0; i < own.Length; i++)
            {
                Material m = m_SharedMaterials[i];
                if (m == null) continue;
                own[i] = new Material(m);
                own[i].name = m.name + " (Instance)";
            }
            if (own.Length == 0) own = new[] { new Material((Shader)null) };
            m_SharedMaterials = own;
            m_InstancedBy = GetInstanceID();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        int m_InstancedBy;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_InstancedBy = 0; } }

        // Unity's meshFilter.mesh: this filter's own copy of its mesh, made on first use.
        public Mesh mesh
        {
            get
            {
                if (m_InstancedBy != GetInstanceID())
                {
                    Mesh own = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
                    if (m_Mesh != null) own.name = m_Mesh.name + " Instance";
                    m_Mesh = own;
                    m_InstancedBy = GetInstanceID();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_InstancedBy = GetInstanceID(); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        // Unity's new line renderer has two points, from the origin one unit forward.
        List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                if (value < 0) value = 0;
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return index >= 0 && index < m_Positions.Count ? m_Positions[index] : Vector3.zero; }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }
}
