/*
 * Spawns the green and red swap path markers at start. Pressing M moves them in opposite
 * directions along the stairs: green from 3 up to 80, red from 80 down to 3. MoveTo steps through
 * each stair between the ends and waits for Move to finish each hop before starting the next.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SwapPathTest : MonoBehaviour {
	Transform greenSwap;
	Transform redSwap;
	// Use this for initialization
	void Start () {
		greenSwap = ((GameObject)Instantiate (Resources.Load<GameObject> ("Powers/SwapPathGreen"), Vector3.zero, Quaternion.identity)).GetComponent<Transform> ();
		redSwap = ((GameObject)Instantiate (Resources.Load<GameObject> ("Powers/SwapPathRed"), Vector3.zero, Quaternion.identity)).GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown (KeyCode.M)) {
						StartCoroutine (MoveTo (greenSwap, 3, 80, 0, 4f, 0.5f));
						StartCoroutine (MoveTo (redSwap,80,3, 1, 8f, 0.5f));
				}
	}


	IEnumerator MoveTo(Transform trans, int from, int to, int turnCount, float offset, float time)
	{
		yield return null;
		int steps = Mathf.Abs (to - from);
		// Time is split evenly by the stair count. Going from 3 to 80 gives 77 steps of about
		// 0.0065 s each.
		float timeChunks = time / steps;

		if (to - from >= 0) {
						// Both loops visit only the stairs strictly between from and to, so 3 to
						// 80 makes 76 hops.
						for (int i = from+1; i < to; i++) {
							// offset lifts the marker that many units above the chosen stair
							// position.
							yield return StartCoroutine (Move (trans, SandLGenration.Instance.StairsConfig [i].differentStairPosParent [turnCount].position + Vector3.up * offset, timeChunks));
						}
				} else {
			// Going down uses the position set chosen by turnCount.
			for (int i = from-1 ; i > to; i--) {
				yield return StartCoroutine (Move (trans, SandLGenration.Instance.StairsConfig [i].differentStairPosParent [turnCount].position + Vector3.up * offset, timeChunks));
			}
		}
	}

	IEnumerator Move(Transform trans , Vector3 toPos, float time)
	{
		float i = 0;
		float rate = 1f / time;
		
		while (i < 1) {
			i+= Time.deltaTime * rate;
			// Lerping from the current position with a growing i eases the marker in. It lands
			// exactly on toPos once i reaches 1.
			trans.position = Vector3.Lerp (trans.position, toPos, i);
			yield return 0;
		}
	}
}
