/*
 * Break hands each fragment body over to physics and pushes it along this object's forward and up
 * directions with the configured forces.
 */
using UnityEngine;

public class PhysicalShieldFractured : MonoBehaviour {
	
	public Rigidbody[] bodies;
	public float forwardForce;
	public float upwardForce;
	
	public void Break ()
	{
		for(int i = 0; i < bodies.Length; i++)
		{ 
			bodies[i].isKinematic = false;
			bodies[i].AddForce(transform.forward * forwardForce + transform.up * upwardForce);
		}
	}
	
}
