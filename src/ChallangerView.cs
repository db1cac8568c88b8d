/*
 * Shows an incoming friend challenge while this component is enabled and sends the player's answer
 * back to the server. A challenge with a true status opens the panel and is stored. The accept and
 * decline buttons later read the room name from that stored model.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallangerView : MonoBehaviour 
{
	public GameObject parent;
	ChallengerModel challengerModel;
	public Text textForMessage;
	// Use this for initialization
	void OnEnable () 
	{
		// Subscribing here and unsubscribing in OnDisable ties the handler to the component's
		// enabled lifetime, so a disabled view receives no challenges.
		NodeNetworkManager.onReceiveChallengeFromFriend += NodeNetworkManager_onReceiveChallengeFromFriend;
	}

	void OnDisable () 
	{
		NodeNetworkManager.onReceiveChallengeFromFriend -= NodeNetworkManager_onReceiveChallengeFromFriend;
	}

	void NodeNetworkManager_onReceiveChallengeFromFriend (ChallengerModel challengerModel)
	{
		if (challengerModel.status) {
			parent.gameObject.SetActive (true);
			this.challengerModel = challengerModel;
			SetData ();
		} else {
			MainUIManager.instance.messageView.ShowView (challengerModel.message);
		}
	}

	void SetData ()
	{
		textForMessage.text = challengerModel.data.user.username;
	}

	public void OnAcceptRequest ()
	{
		Debug.LogWarning ("Request Accepted");
		parent.gameObject.SetActive (false);
		MultiPlayerManager.selectedRoom = -1;
		MainUIManager.instance.loadingScreen.ShowLoadingScreen ("Loading..Please Wait");
		// Joins the challenger's room under the locally saved USER_ID first, then sends the
		// acceptance for that same room name.
		NodeNetworkManager.Instance.JoinRoom (challengerModel.data.roomName, PlayerPrefs.GetInt ("USER_ID"));
		NodeNetworkManager.Instance.SendResponse ("accept", challengerModel.data.roomName);
	}

	public void OnDeclainRequest ()
	{
		Debug.LogWarning ("Request Declained");
		parent.gameObject.SetActive (false);
		NodeNetworkManager.Instance.SendResponse ("declain", challengerModel.data.roomName);
	}
}
