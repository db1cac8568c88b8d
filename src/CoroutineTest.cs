/*
 * Pressing S starts three endless coroutines that each log once a second. Pressing Space stops all
 * of them.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.S)) {
						StartCoroutine (Rt1 ());
						// Rt2 is started by name, while the other two are started by enumerator.
						// StopAllCoroutines stops both kinds. Each press of S adds another set of
						// loops.
						StartCoroutine ("Rt2");
						StartCoroutine (Rt3 ());
				}
		else if (Input.GetKeyDown(KeyCode.Space)) {
						StopAllCoroutines ();
				}
	}

	IEnumerator Rt1()
	{
				while (true)
				{
						Debug.Log ("RT1 update1111111111");
						yield return new WaitForSeconds (1);
				}
	}
	IEnumerator Rt2()
	{
				while (true) {
						Debug.Log ("222222 : RT2 update");
						yield return new WaitForSeconds (1);
				}
	}
	IEnumerator Rt3()
	{
				while (true) {
						Debug.Log ("33333");
						yield return new WaitForSeconds (1);
				}
	}
}
