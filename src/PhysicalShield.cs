/*
 * Shows and removes a shield. EnableShield activates the object, plays a spark and the shield
 * sound, and grows the shield from scale zero to 2.5 over 0.15 s. DisableShield stops the sound
 * and swells the shield from 2.5 to 50 before deactivating it.
 */
using UnityEngine;
using System.Collections;

public class PhysicalShield : MonoBehaviour {
	
	public Transform physicalShield;
	
	#region SHIELD RELATED
	
	public void EnableShield ()
	{
		this.gameObject.SetActive(true);
		SoundManager.soundInstance. LadderStartEndSpark(this.transform);
		StartCoroutine(PopUpShield (0.15f, true));
		SoundManager.soundInstance.PlayShieldSound();
	}
	
	public void DisableShield ()
	{
		StartCoroutine( PopUpShield (0.15f, false));
		
		SoundManager.soundInstance.StopShieldSound();
	}
	
	IEnumerator PopUpShield (float time, bool isStart)
	{
		float i = 0;
		float rate = 1 / time;
		
		while(i < 1) {
			i += Time.deltaTime * rate;
			
			if(isStart) 
				physicalShield.localScale = 
					Vector3.Lerp(Vector3.zero,Vector3.one * 2.5f,i);
			else 
				physicalShield.localScale = 
					Vector3.Lerp(Vector3.one * 2.5f,Vector3.one * 50f,i);
			
			yield return null;
		}
		
		if(!isStart) 
			this.gameObject.SetActive(false);
	}
	#endregion
}
