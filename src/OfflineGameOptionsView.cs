/*
 * Lets a player host or join a local-network game for the selected room, and keeps the profile
 * name in PlayerPrefs under "ProfileName". Hosting and joining both build the server name
 * "SnakesAndLadders-" plus MultiPlayerManager.selectedRoom, so a joiner connects only to a host of
 * the same room. Static NetworkManager events, subscribed while the view is enabled, hide the
 * loader and swap this view for the offline joining view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TAG.LocalNetwork.Peer2Peer;

public class OfflineGameOptionsView : BaseView
{
	public InputField playerName_InputFieds;
	public bool isServerFindRequested;
	void Start(){
		
	}

	void OnEnable(){
		playerName_InputFieds.text = PlayerPrefs.GetString ("ProfileName", "Guest");
		// These are static events, so each one must be removed in OnDisable or a hidden view would
		// keep reacting to network traffic.
		NetworkManager.onNetworkServerInitialized += NetworkManager_onNetworkServerInitialized;
		NetworkManager.onServerFound += NetworkManager_onServerFound;
		NetworkManager.onConnectedToNetworkServer += NetworkManager_onConnectedToNetworkServer;
		}

	void OnDisable(){
		NetworkManager.onNetworkServerInitialized -= NetworkManager_onNetworkServerInitialized;
		NetworkManager.onServerFound -= NetworkManager_onServerFound;
		NetworkManager.onConnectedToNetworkServer -= NetworkManager_onConnectedToNetworkServer;
	}

	/// <summary>
	/// Polls for servers up to 10 times, 2 seconds apart (about 20 seconds); unless a matching
	/// server stops it first, it disconnects and shows the no-game message.
	/// </summary>
	IEnumerator FindingServerThread(){
		int index = 0;
		int time = 10;

		while (index < time) {
					
		MainUIManager.instance.loaderView.ShowView("Finding Server.....");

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
		// Servers for other rooms are only logged and ignored, so polling continues.
		if (server.name.Equals ("SnakesAndLadders-"+ MultiPlayerManager.selectedRoom)) {
			// Stopping by name works because OnJoinGame starts the coroutine with the same string.
			StopCoroutine ("FindingServerThread");
			MainUIManager.instance.loaderView.ShowView ("Connecting To Server....");
			NetworkManager.Instance.ConnectToServer (server.address, server.port);
		}
	}
	
	void NetworkManager_onConnectedToNetworkServer(){
		 
		MainUIManager.instance.loaderView.HideView ();
		HideView ();
		MainUIManager.instance.offlineGameJoiningView.ShowView ();
		// Announces this client with its Network.player id and the saved profile name, falling
		// back to "Guest".
		MultiPlayerManager.Instance.SendMyNetworkNames (new NetworkPlayerConfig{vieID = Network.player.ToString(),playerName = PlayerPrefs.GetString ("ProfileName", "Guest")});
	}	

	#endregion

	#region UIAction
	public void OnClose(){
		HideView ();
	}

	public void OnHostGame(){
		MultiPlayerManager.Instance.SetNetwork (true);
		MainUIManager.instance.loaderView.ShowView ("Initializing Server...");
		try{
			string hostName = "SnakesAndLadders-" + MultiPlayerManager.selectedRoom;
			// If InitializeServer throws, the catch hides the loader and shows a failure message;
			// on success the view changes in NetworkManager_onNetworkServerInitialized.
			NetworkManager.Instance.InitializeServer (hostName,2,25000,15000);
		}catch(System.Exception){
			MainUIManager.instance.loaderView.HideView ();
			MainUIManager.instance.messageView.ShowView ("Failed to initialize game. \n Please try after some time.");
		}
	}

	public void OnJoinGame(){
		MultiPlayerManager.Instance.SetNetwork (true);
		isServerFindRequested = true;
		StartCoroutine ("FindingServerThread");
	}

	public void OnPlayerNameChange(){
		// Updates both the in-memory name and the saved one, so OnEnable shows it next time.
		DataManager.Instance.userName = playerName_InputFieds.text;
		PlayerPrefs.SetString ("ProfileName", playerName_InputFieds.text);
	}
		
	#endregion

}
