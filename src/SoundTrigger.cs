/*
 * Plays sounds by sending method names to SoundManager.soundInstance through SendMessage. Unless
 * isAnimTrigger is set, the first name fires each time the object is enabled; otherwise sounds
 * play only through the public trigger methods.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour {

	public bool isAnimTrigger;
	//Name of the sound method we want to play
	public string methodToTrigger;
	/// <summary>
	/// Each string must name a method on the sound manager's object.
	/// </summary>
	public string methodToTrigger2;
	public string methodToTrigger3;

	void OnEnable(){
		if(!isAnimTrigger){
			GenerateMethod();
		}
	}

	public void GenerateMethod(){
		SoundManager.soundInstance.SendMessage(methodToTrigger);
	}

	public void TriggerSound(){
		SoundManager.soundInstance.SendMessage(methodToTrigger);
	}

	public void TriggerSound2(){
		SoundManager.soundInstance.SendMessage(methodToTrigger2);
	}

	public void TriggerSound3(){
		SoundManager.soundInstance.SendMessage(methodToTrigger3);
	}

}
