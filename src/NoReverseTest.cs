/*
 * Times two ways of reversing the digits of a number, triggered by A and B. Each logs the result
 * with the stopwatch reading.
 */
using UnityEngine;
using System.Diagnostics;
using System.Linq;

public class NoReverseTest : MonoBehaviour
{
	int rno;
	Stopwatch sw = new Stopwatch();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.A)) {
			sw.Start ();
			rno = GetReverse1 (9);
			sw.Stop ();
			UnityEngine.Debug.Log ("No : " + rno + " : Time = " + sw.ElapsedMilliseconds);
				}
		if (Input.GetKeyDown (KeyCode.B)) {
			sw.Reset();
			sw.Start ();
			rno = GetReverse2 (75);
			sw.Stop ();
			UnityEngine.Debug.Log ("No : " + rno + " : Time = " + sw.ElapsedTicks);
				}
	}

	int GetReverse1(int no)
	{
		// Swaps two digits arithmetically. An input of 9 gives 9%10*10 + 9/10 = 90 + 0 = 90, so a
		// single digit gains a trailing zero.
		return (no % 10 * 10) + (no / 10); 
	}

	int GetReverse2(int no)
	{
		int ret = 0;
		// Single digits take the same ×10 path. Larger numbers are reversed as text, so 75 becomes
		// "57" and parses to 57.
		if (no < 10)
						ret = (no * 10); 
			else
						ret = int.Parse (new string ((no.ToString ().Reverse ()).ToArray ()));
		return ret;
	}
}
