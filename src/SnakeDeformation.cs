/*
 * Jitters a mesh every frame by easing each vertex toward its starting position plus a fresh
 * random offset scaled by multiplier.
 */
using UnityEngine;
public class SnakeDeformation : MonoBehaviour
{
    public MeshFilter thisMeshFilter;
    public float multiplier;
    Mesh thisMesh;
    Vector3[] initVertices;
    Vector3[] vertices;
    Vector2[] uvs;

    int i;

    // Use this for initialization
    void Start()
    {
        thisMesh = thisMeshFilter.mesh;
        initVertices = thisMesh.vertices;
        uvs = thisMesh.uv;
    }

    // Update is called once per frame
    void Update()
    {
        vertices = thisMesh.vertices;
        uvs = thisMesh.uv;
        for (i = 0; i < vertices.Length; i++)
        {
            // The int overload of Random.Range excludes the max, so x offsets are -10..9 and y
            // offsets are -2..1, times multiplier. z stays 0.
            Vector3 offset = new Vector3(Random.Range(-10, 10) * multiplier, Random.Range(-2, 2) * multiplier,0);
            // A lerp factor of deltaTime*0.1 moves each vertex only a small fraction per frame, so
            // the random targets blur into a slow wobble.
            vertices[i] = Vector3.Lerp(vertices[i], new Vector3(initVertices[i].x + offset.x, initVertices[i].y + offset.y, initVertices[i].z + offset.z), Time.deltaTime*.1f);
        }
        thisMesh.vertices = vertices;
    }
}
