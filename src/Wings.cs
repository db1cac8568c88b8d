/*
 * Shows and hides a pair of animated wings. StartWings activates the object, enables the first two
 * animators, scales it from zero to one over 0.15 s and plays the wing sound. StopWings halts
 * those animators and the sound at once while the wings shrink, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Wings : MonoBehaviour {
	
	public Animator[] animator;
	
	
	#region WINGS RELATED
	
	public void StartWings ()
	{
		this.gameObject.SetActive(true);
		animator[0].enabled = true;
		animator[1].enabled = true;
		StartCoroutine(PopUpWings(0.15f, true));
		SoundManager.soundInstance.PlayWingSound();
	}

	public void StopWings ()
	{	
		StartCoroutine(PopUpWings(0.15f, false));
		animator[0].enabled = false;
		animator[1].enabled = false;
		SoundManager.soundInstance.StopWingSound();
	}

	IEnumerator PopUpWings (float time, bool isStart)
	{
		float i = 0;
		float rate = 1 / time;
		
		while(i < 1) {
			i += Time.deltaTime * rate;
			if(isStart) 
				this.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one,i);
			else 
				this.transform.localScale = Vector3.Lerp(Vector3.one,Vector3.zero,i);
			
			yield return null;
		}
		
		if(!isStart) this.gameObject.SetActive(false);
	}
	#endregion
}
