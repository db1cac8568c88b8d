/*
 * Builds a texture atlas and a combined mesh from a button press and shows how long the atlas step
 * took. Each click gives the texture baker new results and a new material, times only
 * CreateAtlases, then rebuilds the mesh baker's mesh from the texture baker's objects.
 */
using UnityEngine;
using DigitalOpus.MB.Core;


public class BakeTexturesAtRuntime : MonoBehaviour {

	public GameObject target;

	private float elapsedTime;

	void OnGUI()
	{		
		GUILayout.Label("Time to bake textures: " + elapsedTime);
		if (GUILayout.Button("Combine textures & build combined mesh")) {
			// The mesh baker may be on the target or any child, but the texture baker must be on
			// the target itself.
			MB3_MeshBaker meshBaker = target.GetComponentInChildren<MB3_MeshBaker>();
			MB3_TextureBaker textureBaker = target.GetComponent<MB3_TextureBaker>();
			// A new results object on every click means atlases from an earlier click are not
			// reused.
			textureBaker.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults> ();
			textureBaker.resultMaterial = new Material(Shader.Find("Diffuse"));
			// Real time is used so the measurement ignores Time.timeScale.
			float start = Time.realtimeSinceStartup;
			textureBaker.CreateAtlases();
			elapsedTime = Time.realtimeSinceStartup - start;

			//Add the stuff we made to the mesh baker 
			meshBaker.ClearMesh();
			meshBaker.textureBakeResults = textureBaker.textureBakeResults;
			meshBaker.AddDeleteGameObjects(textureBaker.GetObjectsToCombine().ToArray(),null,true);
			meshBaker.Apply();
		}
	}

}
