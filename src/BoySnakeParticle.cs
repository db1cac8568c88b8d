/*
 * Switches both nose objects on when MakeFireFromNose is called.
 */
using UnityEngine;

public class BoySnakeParticle : MonoBehaviour
{
	public GameObject nose1;
	public GameObject nose2;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void MakeFireFromNose()
	{
		nose1.SetActive(true);
		nose2.SetActive(true);
	}
}
