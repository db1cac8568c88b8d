using UnityEngine;

public class LadderParticleControl : MonoBehaviour {

	public bool isOpen;
	/// <summary>
	/// Set in Awake, so the most recently woken instance overwrites it.
	/// </summary>
	public static LadderParticleControl Instance;
	// Use this for initialization
	void Awake () {

		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onLadderParticleOn()
	{
		isOpen = true;
	}
	public void onLadderParticleOFF()
	{
		isOpen = false;
	}
}
