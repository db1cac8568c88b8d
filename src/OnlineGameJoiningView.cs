/*
 * Runs the online lobby screen over Photon. It rebuilds the list of room players on each player
 * update event. The start button is shown only to the master client, and only when more than one
 * player is present. A start-game event hides the view, and going back leaves the Photon room
 * before returning to the online options view.
 */
using UnityEngine;
using UnityEngine.UI;
using TAG.LocalNetwork.Peer2Peer;
using System.Collections.Generic;
using SimpleFirebaseUnity;

public class OnlineGameJoiningView : BaseView
{

	public GameObject playerItem;
	public Transform playerItemParent;
	public GameObject startGameButton;


	void Start()
	{
	}

	void OnEnable()
	{
		MultiPlayerManager.onNetworkStartGame += MultiPlayerManager_onNetworkStartGame;
		MultiPlayerManager.onNetworkPlayerUpdate += MultiPlayerManager_onNetworkPlayerUpdate;
		SetConnectedPlayers();
	}

	void OnDisable()
	{
		MultiPlayerManager.onNetworkPlayerUpdate -= MultiPlayerManager_onNetworkPlayerUpdate;
		MultiPlayerManager.onNetworkStartGame -= MultiPlayerManager_onNetworkStartGame;
	}
	void MultiPlayerManager_onNetworkPlayerUpdate()
	{
		SetConnectedPlayers();

	}

	void GameManager_onGameStart()
	{

	}
	void MultiPlayerGameManager_onNetworkAllNameReceived(Dictionary<string, string> names)
	{
	}
	
	void SetConnectedPlayers()
	{
        EmptyParent();
        int i = 1;
        foreach (var item in MultiPlayerManager.Instance.networkPlayers)
        {
            GameObject playerItemTemp = Instantiate(playerItem) as GameObject;
            playerItemTemp.transform.parent = playerItemParent;
            // Unlike the offline lobby, the first label shows each player's vieID value instead of
            // a counting number.
            playerItemTemp.GetComponent<OfflinePlayerListItem>().InitPlayerItem(item.Value.vieID, item.Value.playerName);
            playerItemTemp.transform.localScale = Vector3.one;
            playerItemTemp.SetActive(true);
        }

        if (PhotonNetwork.isMasterClient && (MultiPlayerManager.Instance.networkPlayers.Count > 1))
		{
			startGameButton.SetActive(true);
		}
		else
		{
			startGameButton.SetActive(false);
		}
	}

	void EmptyParent()
	{
		// Destroy is deferred until the end of the frame, so the old rows are gone only after this
		// frame.
		for (int i = 0; i < playerItemParent.childCount; i++)
		{
			Destroy(playerItemParent.GetChild(i).gameObject);
		}
	}

	void MultiPlayerManager_onNetworkStartGame(int seed)
	{
		HideView();
	}

	void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info)
	{
		HideView();
		MainUIManager.instance.messageView.ShowView("Disconnected from server.");
		MainUIManager.instance.offlineGameOptionView.ShowView();
		NetworkManager.Instance.DisconnectFromNetwork();

	}



	// ----------------------------------------------------buttons-----------------------------
	public void OnBack()
	{
        // The room is left first, and then the view changes to the online options screen.
        PhotonNetwork.LeaveRoom();
		MainUIManager.instance.onlineGameJoiningView.HideView();
		MainUIManager.instance.onlineGameOptionView.ShowView();
		

    }

	public void StartGame()
	{
		MultiPlayerManager.Instance.SendStartNetworkGame();
	}
}
