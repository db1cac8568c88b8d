/*
 * Menu hooks for local play: searching turns Wi-Fi on if needed and starts a hotspot scan, while
 * hosting starts a hotspot and then a game server named after the selected room. While enabled, it
 * logs each server NetworkManager reports.
 */
using UnityEngine;
using TAG.LocalNetwork.Peer2Peer;
using MiniJSON;
using System.Collections.Generic;

public class WifiControllerTemp : MonoBehaviour {
	public RectTransform serverListParent;
	public GameObject serverListItem;

	private Dictionary<string,GameObject> serverItem;
	void Start () {
		serverItem=new Dictionary<string, GameObject>();
	}

	void OnEnable(){
		// The subscription lasts only while the component is enabled; removal in OnDisable works
		// because a new delegate for the same method and target compares equal.
		TAG.LocalNetwork.Peer2Peer.NetworkManager.onServerFound+=new TAG.LocalNetwork.Peer2Peer.NetworkManager.OnNetworkServerFound(NetworkManager_onServerFound);
	}
	void OnDisable(){
		TAG.LocalNetwork.Peer2Peer.NetworkManager.onServerFound-=new TAG.LocalNetwork.Peer2Peer.NetworkManager.OnNetworkServerFound(NetworkManager_onServerFound);
	}

	public void SearchForGames(){
		if(!WifiController.Instance.IsWifiOn())
			WifiController.Instance.EnableWifi();
		WifiController.Instance.ScanWifiHotSpot();
	}

	public void HostGame(){
		Debug.Log("Requesting Wifi hotspot On "+WifiController.Instance.StartWifiHotSpot());
		// This name is what the host sends back to searching clients as its discovery reply.
		NetworkManager.Instance.InitializeServer ("SnakesAndLadders-"+MultiPlayerManager.selectedRoom);
	}

	void NetworkManager_onServerFound(Server server){
		Debug.Log("server found : "+server.name);
	}
}
