using UnityEngine;

/// <summary>
/// A die on show in the dice carousel: it spins about a random axis and says which kind of die
/// it is.
/// </summary>
public class RandomRotation : MonoBehaviour {

	public DiceType typeOfDice;
	public float speed = 50f;

	Vector3 axis;

	void OnEnable () {
		axis = new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
	}

	void Update () {
		transform.Rotate(axis * speed * Time.deltaTime);
	}
}
