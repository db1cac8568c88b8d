/*
 * Shows and hides a spinning helicopter cap. StartHelicopter activates it, pops its scale from
 * zero to one over 0.15 s, ramps the rotator up to full spin and starts the sound. StopHelicopter
 * stops the sound and shrinks the cap back before deactivating it.
 */
using UnityEngine;
using System.Collections;

public class HelicopterCap : MonoBehaviour {
	public GameObject trails;
	public Rotator rotator;
	
	private Vector3 topSpeed;
	
	#region HELICOPTER RELATED
	
	public void StartHelicopter ()
	{
		this.gameObject.SetActive(true);

		// Full spin is 1500 along the forward axis. It is stored, then zeroed, so
		// ProcessStartHelicopter can ramp up from rest.
		rotator.speed = Vector3.forward * 1500;
		topSpeed = rotator.speed;
		rotator.speed = Vector3.zero;
		
		
		StartCoroutine(PopUpCap(0.15f, true));

		StartCoroutine(ProcessStartHelicopter());
		
		SoundManager.soundInstance.PlayHelicopterSound();
	}

	public void StopHelicopter ()
	{
		SoundManager.soundInstance.StopHelicopterSound();
		StartCoroutine(PopUpCap(0.15f, false));
	}

	IEnumerator PopUpCap (float time, bool isStart)
	{
		float i = 0;
		float rate = 1 / time;
		
		while(i < 1) {
			i += Time.deltaTime * rate;
			
			if(isStart) this.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one,i);
			else this.transform.localScale = Vector3.Lerp(Vector3.one,Vector3.zero,i);
			
			yield return null;
		}
		
		if(!isStart) this.gameObject.SetActive(false);
	}
	
	IEnumerator ProcessStartHelicopter ()
	{
		float i = 0;
		// A rate of 2 makes the spin-up take half a second.
		float rate = 2;
		
		while(i < 1) {
			i += Time.deltaTime * rate;
			
		 	rotator.speed = Vector3.Lerp(Vector3.zero,topSpeed,i);

			yield return null;
		}
	}
	#endregion
}
