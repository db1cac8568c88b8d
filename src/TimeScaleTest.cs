/*
 * Pressing Space drops the target frame rate to 1. A stopwatch then measures how long a two-second
 * WaitForSeconds really takes and logs the result in milliseconds.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
public class TimeScaleTest : MonoBehaviour
{
	void Raise()
	{
		StartCoroutine (Test());
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
						Application.targetFrameRate = 1;
						Raise();
				}
	}

	IEnumerator Test()
	{
		Stopwatch st = new Stopwatch ();
		st.Start ();
		yield return new WaitForSeconds (2);
		st.Stop ();
		UnityEngine.Debug.Log ("Elapsed time : " + st.ElapsedMilliseconds);

	}
}
