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

        // Unity's renderer.material: this renderer's own copy of its first material, made on first use.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_InstancedBy = GetInstanceID(); }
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
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        int m_InstancedBy;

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
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        // Unity's new line renderer has two points, from the origin one unit forward.
        List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
