// Stand-in for the Mesh Baker plug-in (MB3_TextureBaker, MB3_MeshBaker, MB2_TextureBakeResults): keeps what it is given; no atlas or mesh is built.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    // Mesh Baker's core namespace: the game's MB_* files import it and use nothing from it.
    internal static class NamespaceMarker { }
}

/// <summary>The result asset of a texture bake; here empty.</summary>
public class MB2_TextureBakeResults : ScriptableObject
{
}

/// <summary>Keeps the objects to combine and its result settings; CreateAtlases builds nothing.</summary>
public class MB3_TextureBaker : MonoBehaviour
{
    public List<GameObject> objsToMesh = new List<GameObject>();
    public MB2_TextureBakeResults textureBakeResults;
    public Material resultMaterial;

    public List<GameObject> GetObjectsToCombine()
    {
        return new List<GameObject>(objsToMesh);
    }

    public void CreateAtlases()
    {
    }
}

/// <summary>Keeps the set of objects in its combined mesh; Apply builds no mesh.</summary>
public class MB3_MeshBaker : MonoBehaviour
{
    public MB2_TextureBakeResults textureBakeResults;
    readonly List<GameObject> objectsInCombinedMesh = new List<GameObject>();

    public void ClearMesh()
    {
        objectsInCombinedMesh.Clear();
    }

    public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
    {
        if (deleteGOs != null) foreach (GameObject g in deleteGOs) objectsInCombinedMesh.Remove(g);
        if (gos != null) foreach (GameObject g in gos) if (g != null && !objectsInCombinedMesh.Contains(g)) objectsInCombinedMesh.Add(g);
        return true;
    }

    public void Apply()
    {
    }
}
