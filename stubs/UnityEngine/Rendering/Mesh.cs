// Stand-in for Unity's Mesh: keeps its vertex data (vertices, uv) as copies, as Unity's
// properties do; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Vector2[] m_UV2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];

        public Mesh() { name = ""; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        // The copy a MeshFilter makes for its own mesh.
        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.m_Vertices = (Vector3[])m_Vertices.Clone(); m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_UV = (Vector2[])m_UV.Clone(); m.m_UV2 = (Vector2[])m_UV2.Clone();
            m.m_Colors = (Color[])m_Colors.Clone(); m.m_Triangles = (int[])m_Triangles.Clone();
            return m;
        }
    }
}
