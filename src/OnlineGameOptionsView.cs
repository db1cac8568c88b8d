/*
 * Lets a player create or join an online Photon room for MultiPlayerManager.selectedRoom, and
 * keeps the profile name in PlayerPrefs under "ProfileName". Enabling the view starts a Photon
 * connection if none exists and subscribes to static PhotonNetworkManager events. Those handlers
 * hide the loader, report failures, or switch to the online joining view once a room is joined.
 * Hosting tags the room with a "betID" property, and joining compares that property against the
 * selected room.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TAG.LocalNetwork.Peer2Peer;

public class OnlineGameOptionsView : BaseView
{
	public InputField playerName_InputFieds;
	public bool isServerFindRequested;
	void Start(){
		
	}

	void OnEnable(){
		playerName_InputFieds.text = PlayerPrefs.GetString ("ProfileName", "Guest");
		CheckForNetworkConnection ();
		// Each subscription is removed in OnDisable; the events are static, so leaving one
		// attached would keep a hidden view reacting.
		PhotonNetworkManager.onConnectedToPhotonNetwork += PhotonNetworkManager_onConnectedToPhotonNetwork;
		PhotonNetworkManager.onCreatedRoom += PhotonNetworkManager_onCreatedRoom;
		PhotonNetworkManager.onJoinedRoom += PhotonNetworkManager_onJoinedRoom;
		PhotonNetworkManager.onPhotonJoinRoomFailed += PhotonNetworkManager_onPhotonJoinRoomFailed;
		PhotonNetworkManager.onFailedToConnectToPhoton += PhotonNetworkManager_onFailedToConnectToPhoton;
	}

	void OnDisable(){
		PhotonNetworkManager.onConnectedToPhotonNetwork -= PhotonNetworkManager_onConnectedToPhotonNetwork;
		PhotonNetworkManager.onCreatedRoom -= PhotonNetworkManager_onCreatedRoom;
		PhotonNetworkManager.onPhotonJoinRoomFailed -= PhotonNetworkManager_onPhotonJoinRoomFailed;
		PhotonNetworkManager.onJoinedRoom -= PhotonNetworkManager_onJoinedRoom;
		PhotonNetworkManager.onFailedToConnectToPhoton -= PhotonNetworkManager_onFailedToConnectToPhoton;
	}

	/// <summary>
	/// When already connected, no loader is shown, so nothing waits on onConnectedToPhotonNetwork.
	/// </summary>
	void CheckForNetworkConnection(){
		if (!PhotonNetwork.connected) {
			PhotonNetworkManager.Instance.ConnectToPhotonNetwork ();
			MainUIManager.instance.loaderView.ShowView ("Connecting to network...");
		} 
	}

	IEnumerator FindingServerThread(){
		int index = 0;
		int time = 10;

		while (index < time) {
					
		MainUIManager.instance.loaderView.ShowView ("Finding Server.....");

				NetworkManager.Instance.RefreshServers (15001);
					
		yield return new WaitForSeconds (2.0f);
				index ++;
				}

		NetworkManager.Instance.DisconnectFromNetwork ();
		MainUIManager.instance.loaderView.HideView ();
		MainUIManager.instance.messageView.ShowView ("Sorry ! \n No Game Found.");
			}

	#region NetworkManager_eventHandler
	void NetworkManager_onNetworkServerInitialized ()
	{
		MainUIManager.instance.loaderView.HideView ();
		HideView ();
		MainUIManager.instance.offlineGameJoiningView.ShowView ();
	}

	void NetworkManager_onServerFound(Server server){
		Debug.Log ("Server Found "+server.name);
		StopCoroutine ("FindingServerThread");
			MainUIManager.instance.loaderView.ShowView ("Connecting To Server....");
			NetworkManager.Instance.ConnectToServer (server.address, server.port);
		
	}

	#region PhotonNetworkManager_eventHandler

	void PhotonNetworkManager_onCreatedRoom ()
	{
	}
	void PhotonNetworkManager_onConnectedToPhotonNetwork(){
		MainUIManager.instance.loaderView.HideView ();
	}

	void PhotonNetworkManager_onPhotonJoinRoomFailed ()
	{
		MainUIManager.instance.loaderView.HideView ();
		MainUIManager.instance.messageView.ShowView ("Soory ! Joining Room Failed. \n No Room Found .Try after some time.");
	}

	void PhotonNetworkManager_onJoinedRoom ()
	{
		MainUIManager.instance.loaderView.HideView ();
		HideView ();
		MainUIManager.instance.onlineGameJoiningView.ShowView ();
		// Only non-master clients run this: networkPlayers is replaced, this player is added under
		// its Photon player ID as a string, and the same entry is sent through SendMyNetworkNames.
		// With player ID 2, the key and vieID are both "2".
		if(!PhotonNetwork.isMasterClient){
			MultiPlayerManager.Instance.networkPlayers = new System.Collections.Generic.Dictionary<string, NetworkPlayerConfig>();
			DataManager.Instance.userName = PlayerPrefs.GetString ("ProfileName", "Guest");
			MultiPlayerManager.Instance.networkPlayers.Add(PhotonNetwork.player.ID.ToString(),new NetworkPlayerConfig{vieID = PhotonNetwork. player.ID+"",playerName = PlayerPrefs.GetString ("ProfileName", "Guest")});
			MultiPlayerManager.Instance.SendMyNetworkNames (new NetworkPlayerConfig{vieID = PhotonNetwork.player.ID+"",playerName = PlayerPrefs.GetString ("ProfileName", "Guest")});
		}
	}

	void PhotonNetworkManager_onFailedToConnectToPhoton ()
	{
		// The view hides itself as well as the loader, since hosting and joining both need a ready
		// connection.
		HideView ();
		MainUIManager.instance.loaderView.HideView ();
		MainUIManager.instance.messageView.ShowView ("Connection failed.! \n Check your internate connection and try again");
	}	

	#endregion

	#endregion

	#region UIAction
	public void OnClose(){
		HideView ();
	}

	public void OnHostGame(){
		// Without connectedAndReady only a retry message is shown, and no room or network mode is
		// set.
		if (PhotonNetwork.connectedAndReady) {
			MultiPlayerManager.Instance.SetNetwork (false);
			MainUIManager.instance.loaderView.ShowView ("Creating room...");
			// Listing betID in customRoomPropertiesForLobby makes it visible in lobby room lists,
			// which OnJoinGame reads; maxPlayers caps the room at 2.
			RoomOptions roomOptions = new RoomOptions{
				maxPlayers = 2,
				customRoomPropertiesForLobby = new string[]{"betID"},
				customRoomProperties = new ExitGames.Client.Photon.Hashtable{
					{"betID",MultiPlayerManager.selectedRoom}
				}
			};
			// Random.Range with ints excludes the upper bound, so the number runs from 0 to 9999,
			// giving for example "Room-4821-3" for selectedRoom 3. The outcome comes back through
			// the PhotonNetworkManager events.
			PhotonNetwork.CreateRoom ("Room-"+UnityEngine.Random.Range(0,10000)+"-"+MultiPlayerManager.selectedRoom, roomOptions, TypedLobby.Default);		
		}else{
			MainUIManager.instance.messageView.ShowView ("Soory ! \n Try after some time.");
		}
	}

	public void OnJoinGame(){
		if (PhotonNetwork.connectedAndReady) {
			MultiPlayerManager.Instance.SetNetwork (false);
			MainUIManager.instance.loaderView.ShowView ("Joining room...");
			// Rooms are matched on the betID lobby property set by OnHostGame, not on their names.
			RoomInfo[] roomsInfoArry = PhotonNetwork.GetRoomList ();
			bool joinRequested = false;
			foreach(RoomInfo info in roomsInfoArry){
				Debug.Log("Room :-"+ info.name);
				// The cast expects an int stored under betID.
				int selectedBetID = (int)info.customProperties["betID"];
				if(selectedBetID == MultiPlayerManager.selectedRoom){
					PhotonNetwork.JoinRoom(info.name);
					joinRequested = true;}
			}
			// An empty list or no matching betID ends here. Otherwise the loader stays up until
			// the joined or join-failed handler hides it.
			if (!joinRequested) {
				MainUIManager.instance.loaderView.HideView ();
				MainUIManager.instance.messageView.ShowView ("Soory ! Joining Room Failed. \n No Room Found .Try after some time.");
			}
		}else{
			MainUIManager.instance.messageView.ShowView ("Soory ! \n Try after some time.");
		}
	}

	public void OnPlayerNameChange(){
		// Updates both the in-memory name and the saved one, so OnEnable shows it next time.
		DataManager.Instance.userName = playerName_InputFieds.text;
		PlayerPrefs.SetString ("ProfileName", playerName_InputFieds.text);
	}
		
	#endregion

}
