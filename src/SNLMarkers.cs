/*
 * Tints all of the marker's particle systems to one colour. Enable and Disable switch the whole
 * object on and off.
 */
using UnityEngine;

public class SNLMarkers : MonoBehaviour {

 	public ParticleSystem[] particle;
	public Animator animator;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void SetColor (Color color) 
	{
		for(int i = 0; i < particle.Length;i++)
		particle[i].startColor = color;
	}

	public void Enable ()
	{
		gameObject.SetActive (true);
	}

	public void Disable ()
	{
		gameObject.SetActive (false);
	}
}
