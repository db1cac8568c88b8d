using UnityEngine;

/// <summary>
/// Holds data only; it has no methods.
/// </summary>
public class StairDataTemplate : MonoBehaviour {

	public Vector3 rotation;
	public Vector3 diplacement;
	public int noOfStairs;
}
