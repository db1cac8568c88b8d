/*
 * Enables the snake Animator after a random delay of up to two seconds, so separate instances
 * start at different times.
 */
using UnityEngine;
using System.Collections;

public class RandomStart : MonoBehaviour {

	public Animator snakeAnim;
	void Start () {
		StartCoroutine (Wait());	
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForSeconds (Random.Range(0,2f));
		snakeAnim.enabled = true;
	}
}
