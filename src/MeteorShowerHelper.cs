/*
 * Plays meteor falls from a fixed pool. Each ShowerMeteorAround call moves to the next pool entry
 * and starts a coroutine that drops it from high above and to the side onto a random spot near the
 * given transform. When the fall ends, the coroutine plays the shared blast effect at that spot.
 */
using UnityEngine;
using System.Collections;

public class MeteorShowerHelper : MonoBehaviour {

	public Transform[] meteors;
	//Fall duration of each meteor
	public float eachMeteorCollideTime;
	//The total diplacement randomness
	public Vector3 targetDisplace;
	//Effect for collision
	public ParticleSystem blastParticle;
	//ease of meteor transition
	public AnimationCurve fallCurve;
	//refers to the stair where ytou want to show the meteors
	internal Transform targetPlace;

	//Tracks currently using meteor
	internal int currentInUsage = 0;
	internal float initTime = 0;

	void Start(){
		// Captured once, so each fall lasts a random time between 0.3 seconds and this starting
		// value.
		initTime = eachMeteorCollideTime;
	}

	public void ShowerMeteorAround(Transform targetPlace){
		this.targetPlace = targetPlace;
		// The index advances before use, so with three meteors the calls use 1, 2, 0, 1 and so on.
		currentInUsage++;
		if(currentInUsage == meteors.Length){
			currentInUsage = 0;
		}
		StartCoroutine(AnimateEachMeteor(meteors[currentInUsage]));
	}

	IEnumerator AnimateEachMeteor(Transform meteor){
		// Both points are read before the first yield, so a later call that changes targetPlace
		// does not move this fall.
		var fromPlace = targetPlace.position + Vector3.up * Random.Range(95f, 105f) + targetPlace.right * Random.Range(-50f, -100f);
		var toPlace = targetPlace.position + new Vector3(Random.Range(-targetDisplace.x, targetDisplace.x), Random.Range(-targetDisplace.y, targetDisplace.y), Random.Range(-targetDisplace.z, targetDisplace.z));
		meteor.position = fromPlace;
		meteor.GetComponent<ParticleSystem>().Clear();
		yield return 0;
		meteor.GetComponent<ParticleSystem>().Play();
		var rate = 1.0f/Random.Range(0.3f, initTime);
		var i = 0.0f;
		while(i < 1.0f){
			i+= rate * Time.deltaTime;
			meteor.position = Vector3.Lerp(fromPlace, toPlace, fallCurve.Evaluate(i));
			yield return 0;
		}
		blastParticle.transform.position = toPlace;
		blastParticle.Play();
		meteor.GetComponent<ParticleSystem>().Stop();
	}
}
