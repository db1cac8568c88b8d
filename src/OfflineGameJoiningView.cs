/*
 * Runs the local-network lobby screen. It rebuilds the list of connected players on each player
 * update event. The start button is shown only on the server, and only when more than one player
 * is present. A start-game event hides the view. Losing the server connection hides it, shows a
 * message, returns to the offline options view and disconnects.
 */
using UnityEngine;
using UnityEngine.UI;
using TAG.LocalNetwork.Peer2Peer;
using System.Collections.Generic;

public class OfflineGameJoiningView : BaseView
{
	[Header("UI Refrence")]
	public GameObject playerItem;
	public Transform playerItemParent;
	[Space(10)]

	[Header("Refrence Holder")]
	public GameObject startGameButton;

	void Start()
	{
	}

	void OnDisable()
	{
		MultiPlayerManager.onNetworkPlayerUpdate -= MultiPlayerManager_onNetworkPlayerUpdate;
		MultiPlayerManager.onNetworkStartGame -= MultiPlayerManager_onNetworkStartGame;
		NetworkManager.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;

	}

	void OnEnable()
	{
		NetworkManager.onNetworkDisconnectFromServer += NetworkManager_onNetworkDisconnectFromServer;
		MultiPlayerManager.onNetworkStartGame += MultiPlayerManager_onNetworkStartGame;
		MultiPlayerManager.onNetworkPlayerUpdate += MultiPlayerManager_onNetworkPlayerUpdate;
		// Building the list when the view becomes active fills it right away, instead of waiting
		// for the first update event.
		SetConnectedPlayers();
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
		// Rows are numbered from 1 in the dictionary's enumeration order, not by any player id.
		int i = 1;

		foreach (var item in MultiPlayerManager.Instance.networkPlayers)
		{
			GameObject playerItemTemp = Instantiate(playerItem) as GameObject;
			playerItemTemp.transform.parent = playerItemParent;
			playerItemTemp.GetComponent<OfflinePlayerListItem>().InitPlayerItem(i++ + string.Empty, item.Value.playerName);
			// Reparenting keeps the world transform, so the local scale is set back to one
			// afterwards.
			playerItemTemp.transform.localScale = Vector3.one;
			playerItemTemp.SetActive(true);
		}

		if (Network.isServer && (MultiPlayerManager.Instance.networkPlayers.Count > 1))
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
		// Destroy takes effect at the end of the frame, so childCount doesn't shrink during this
		// loop.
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
	void NetworkManager_onNetworkPlayerDisConnected(NetworkPlayer player)
	{

	}


	void NetworkManager_onNetworkPlayerConnected(NetworkPlayer player)
	{

	}

	// ----------------------------------------------------buttons-----------------------------
	public void OnBack()
	{
		MainUIManager.instance.offlineGameJoiningView.HideView();
		MainUIManager.instance.offlineGameOptionView.ShowView();
		// Changing views before disconnecting means the view is already hidden, and its handlers
		// are removed by OnDisable, when the disconnect happens.
		NetworkManager.Instance.DisconnectFromNetwork();

    }

	public void StartGame()
	{
		MultiPlayerManager.Instance.SendStartNetworkGame();
	}
}
