/*
 * Animates a mesh by moving each vertex toward a fixed offset and back along a curve. The
 * coroutines write into a shared vertex array, and Update copies that array back to the mesh every
 * frame.
 */
using UnityEngine;
using System.Collections;

public class MagicCarpetDeform : MonoBehaviour
{
    public MeshFilter thisMeshFilter;
    public AnimationCurve curve;
    Mesh thisMesh;
    Vector3[] vertices;

    void Start()
    {
        thisMesh = thisMeshFilter.mesh;
        StartCoroutine(KnowPos());
    }

    void Update()
    {
        thisMesh.vertices = vertices;
    }

    /// <summary>
    /// Starts one animation per vertex, from the last index down to 0, each 0.1 seconds after the
    /// previous one.
    /// </summary>
    IEnumerator KnowPos()
    {
        vertices = thisMesh.vertices;
        for (int i = vertices.Length-1; i >= 0; i--)
        {
            StartCoroutine(AnimateVertices(i, vertices[i], new Vector3(vertices[i].x + 0.2f, vertices[i].y - 0.1f, vertices[i].z - 0.2f)));
            yield return new WaitForSeconds(.1f);

        }
    }

    /// <summary>
    /// One pass takes about 0.7 seconds (rate 1/0.7 per second). It then starts a new coroutine
    /// with from and to swapped, so the vertex swings back and forth.
    /// </summary>
    IEnumerator AnimateVertices(int verticeIndex, Vector3 from, Vector3 to)
    {
        const float rate = 1.0f / 0.7f;
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            vertices[verticeIndex] = Vector3.Lerp(from, to, curve.Evaluate(i));
            yield return 0;
        }
        StartCoroutine(AnimateVertices(verticeIndex, to, from));
    }
}
