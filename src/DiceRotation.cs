/*
 * Spins the object each frame about a random axis chosen anew whenever it is enabled.
 */
using UnityEngine;

public class DiceRotation : MonoBehaviour {

	
	public Vector3 axis;
	
	
	public float speed = 50f;
	
	void OnEnable ()
	{
		axis = new Vector3 (Random.Range (0f, 1f), Random.Range (0f, 1f), Random.Range (0f, 1f));
	}
	
	
	void Update ()
	{
		transform.Rotate (axis * speed * Time.deltaTime);
	}
}
