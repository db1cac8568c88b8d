/*
 * While enabled, hides the main UI's player model and shows the shop panel; disabling reverses
 * both.
 */
using UnityEngine;

public class CharacterPurchase : MonoBehaviour {
	
	void OnEnable ()
	{
		MainUIManager.instance.playerModel.SetActive (false);
		MainUIManager.instance.shopPanel.gameObject.SetActive (true);
	}
	
	void OnDisable ()
	{
		MainUIManager.instance.playerModel.SetActive (true);
		MainUIManager.instance.shopPanel.gameObject.SetActive (false);
	}
}
