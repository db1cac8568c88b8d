/*
 * Holds a pet's display name, set on its GameObject in the inspector.
 */
using UnityEngine;

public class UIPetConfig : MonoBehaviour {

	public string petName;
	
}
