/*
 * Makes the object look as if it rolls while it chases a target. LateUpdate lerps it toward the
 * target. The next Update rotates it about an axis built from the movement direction, by an angle
 * equal to the distance moved.
 */
using UnityEngine;

public class RollTest : MonoBehaviour
{
		Vector3 prevPos;
		Vector3 displace;
		float speed;
		public Transform target;
		// Use this for initialization
		void Start ()
		{
				prevPos = transform.position;
		}
	
		// Update is called once per frame
		void Update ()
		{
				displace = transform.position - prevPos;
				speed = displace.magnitude;
				displace = displace.normalized;

				Vector3 newPos = new Vector3(displace.x, displace.y * 2, displace.z * 2); 
					// Swapping x and z with a sign flip gives an axis perpendicular to horizontal
					// motion, like the roll axis of a ball.
					newPos = new Vector3(newPos.z, newPos.y, -newPos.x);
				transform.RotateAroundLocal (newPos, speed);
				prevPos = transform.position;
				
		}

		void LateUpdate()
		{
			transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime * 2);
		}
}
