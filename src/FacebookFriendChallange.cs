/*
 * One friend entry in the challenge list. Pressing challenge creates a room aimed at this entry's
 * userId when the node server is connected, or shows the server error panel otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookFriendChallange : MonoBehaviour 
{
	public Text playerName;
	public RawImage playerImage;
	public string fbID;
	public int userId;
	public Text status;
	public Button challengeButton;
	// Use this for initialization
	void Start () 
	{
	}
	// Update is called once per frame
	void Update () {
	}
	public void OnChallange ()
	{
		if (NodeNetworkManager.Instance.IsConnected ()) {
			MainUIManager.instance.loadingScreen.ShowLoadingScreen ("Waiting For Challenger");
			NodeCreateJoinRoom.Instance.CreateRoomForChallange (userId);
		} else {
			MainUIManager.instance.panelPlayWithfriend.serverErrorPanel.SetActive (true);
		}
	}
}
