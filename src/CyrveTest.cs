/*
 * Compares two ways of driving timed motion from an AnimationCurve, both started by S. DiffTest
 * walks the curve over eachTime × totalCount seconds and publishes each frame's change in scaled
 * value through disRate. Controller runs Each totalCount times in sequence, and each run advances
 * by disRate per frame until it reaches 1. Both log the elapsed wall-clock time.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class CyrveTest : MonoBehaviour {
	public AnimationCurve curve;
	public float disRate;
	public float eachTime = 0.5f;
	public float totalCount = 5;
	// Update is called once per frame
	void Update ()
	{
				if (Input.GetKeyDown (KeyCode.S)) {
						StartCoroutine (DiffTest ());
						StartCoroutine(Controller());
				} 
	}

	IEnumerator DiffTest()
	{
		// With eachTime 0.5 and totalCount 5, rate is 0.4, so i reaches 1 after about 2.5 seconds.
		float rate = 1f / (eachTime * totalCount);
		float i = 0;
		float total1 = 0;
		float prev = 0;

		Stopwatch sw = new Stopwatch ();
		sw.Start ();
		while (i < 1) {
						i += rate * Time.deltaTime;
						float curr = curve.Evaluate(i) * totalCount;
						float diff = Mathf.Abs (curr - prev);
						disRate = diff;
						prev = curr;
						total1 += diff;

						yield return new WaitForEndOfFrame();
				}
		sw.Stop ();
		UnityEngine.Debug.Log ("Total val : " + total1 + " at Total Time :" + sw.Elapsed.TotalSeconds);
	}

	IEnumerator Controller()
	{

		Stopwatch sw = new Stopwatch ();
		sw.Start ();
		int tempVar = 0;
	
		while (tempVar < totalCount) {
		yield return StartCoroutine (Each());
		tempVar++;
		}

		sw.Stop ();
		UnityEngine.Debug.Log ("Last Time : " + sw.Elapsed.TotalSeconds);
	}

	IEnumerator Each()
	{
		float i = 0 ;
		while (i < 1)
		 {
			i += disRate;
				yield return new WaitForEndOfFrame ();
		}
	}
}
