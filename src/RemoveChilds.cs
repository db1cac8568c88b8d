/*
 * Each frame, unparents this object's children so they move to the scene root.
 */
using UnityEngine;

public class RemoveChilds : MonoBehaviour {
	
	
	void Update () {
		for(int i = 0; i < transform.childCount; i++) transform.GetChild(i).parent = null;
	}
}
