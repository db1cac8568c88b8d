using UnityEngine;

public class ScaleToOtherObj : MonoBehaviour {

	public Transform toScale;
	
	// Update is called once per frame
	void Update () {
		transform.LookAt (toScale.position);
		float dist = Vector3.Distance (transform.position, toScale.position);
		// Z scale equals the distance, so a mesh one unit long along z spans to the target.
		transform.localScale = new Vector3 (1, 1, dist);
	}
}
