/*
 * Keeps a two-point line renderer stretched between two transforms and scrolls its material
 * texture along x.
 */
using UnityEngine;

public class ShaftProjector : MonoBehaviour {
	public LineRenderer thisLineRenderer;
	public Transform startVector;
	public Transform endVector;
	public Material thisMaterial;
	internal float counter = 0;
	// Use this for initialization
	void Start () {
		thisLineRenderer.SetPosition(0 , startVector.position);
		thisLineRenderer.SetPosition(1 , endVector.position);
		thisMaterial = thisLineRenderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		thisLineRenderer.SetPosition(0 , startVector.position);
		thisLineRenderer.SetPosition(1 , endVector.position);
		// The offset grows by a fixed 0.002 per frame, not per second. One cycle takes 500 frames,
		// so the scroll speed depends on frame rate.
		counter +=.002f;
		thisMaterial.SetTextureOffset("_MainTex",new Vector2(counter, 0));
		if(counter>=1)
		{
			counter  = 0;
		}
	}
}
