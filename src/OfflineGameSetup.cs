/*
 * Matches two players over the local network. StartOffLineGame searches for a server named
 * serverName for maxAllowedSearchTime seconds and hosts one itself if none turns up. CreateGame
 * hosts at once, and JoinGame keeps searching. On joining a matching server, the player's name and
 * character are sent, and the host starts the game once more than one player is listed. The
 * isSearching and isWaiting flags, plus a loading screen whose callback cancels everything, are
 * shared across these paths.
 */
using System;
using UnityEngine;
using System.Collections;
using Network = TAG.LocalNetwork.Peer2Peer.NetworkManager;
using NetworkServer = TAG.LocalNetwork.Peer2Peer.Server;

public class OfflineGameSetup : MonoBehaviour {
    public static OfflineGameSetup instance;
    private bool isSearching = false;
    private bool isWaiting = false;

    /// <summary>
    /// With the defaults, about four or five refreshes run before the search falls back to hosting.
    /// </summary>
    public float maxAllowedSearchTime = 2f;
    public float refreshTime = 0.5f;
    public string serverName = "SnakesAndLadders";

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // Handlers are attached only while enabled and removed in matching pairs in OnDisable, so
        // a disabled setup ignores network events.
        Network.onNetworkServerInitialized += NetworkManager_onNetworkServerInitialized;
        Network.onServerFound += NetworkManager_onServerFound;
        Network.onConnectedToNetworkServer += NetworkManager_onConnectedToNetworkServer;
        MultiPlayerManager.onNetworkPlayerUpdate += MultiPlayerManager_onNetworkPlayerUpdate;
        MultiPlayerManager.onNetworkStartGame += MultiPlayerManager_onNetworkStartGame;
        Network.onNetworkDisconnectFromServer+=NetworkManager_onNetworkDisconnectFromServer;
    }

    private void OnDisable()
    {
        Network.onNetworkServerInitialized -= NetworkManager_onNetworkServerInitialized;
        Network.onServerFound -= NetworkManager_onServerFound;
        Network.onConnectedToNetworkServer -= NetworkManager_onConnectedToNetworkServer;
        MultiPlayerManager.onNetworkPlayerUpdate -= MultiPlayerManager_onNetworkPlayerUpdate;
        MultiPlayerManager.onNetworkStartGame -= MultiPlayerManager_onNetworkStartGame;
        Network.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;
    }

    public void StartOffLineGame()
    {
        GettingStarted();
    }

    public void CreateGame()
    {
        CreateServer();
        MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent", CancelConnection);
    }

    public void JoinGame()
    {
        InitializeConmponent();
        // Started by name so that StopCoroutine with the same string can stop it. JoinGame never
        // hosts; it keeps polling until a server is found or the search is cancelled.
        StartCoroutine("RefreshServerHelper");
        MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent", CancelConnection);
    }

    private void InitializeConmponent()
    {
        // Clears any running search or wait before a new attempt starts.
        StopAllThreds();
        isSearching = false;
        isWaiting = false;
        
        MultiPlayerManager.Instance.SetNetwork(true);
        GlobalProperties.isMultiplayer = true;
        GlobalProperties.isOnePlayerAI = false;
    }

    private void GettingStarted()
    {
        InitializeConmponent();
        // Set after InitializeConmponent, because that call resets both flags.
        isSearching = true;
        StartCoroutine("SearchForServer");
        MainUIManager.instance.loadingScreen.ShowLoadingScreen("Searching for opponent", CancelConnection);
        MainUIManager.instance.DeactivateCanvasCameras();
        MainUIManager.instance.mainScreenPlayer.gameObject.SetActive(false);
    }

    private void StopAllThreds()
    {
        // Stops every coroutine on this component, including the refresh loop and the timer that
        // falls back to hosting.
        StopAllCoroutines();
    }

    /// <summary>
    /// Passed to the loading screen as its callback and also run on disconnect. It resets the
    /// flags, restores the menu cameras and player, hides the loading screen and leaves the
    /// network.
    /// </summary>
    private void CancelConnection()
    {
        isSearching = false;
        isWaiting = false;
        StopAllThreds();
        MainUIManager.instance.ActivateCanvasCameras();
        MainUIManager.instance.mainScreenPlayer.gameObject.SetActive(true);
        MainUIManager.instance.loadingScreen.HideLoadingScreen();
        Network.Instance.DisconnectFromNetwork();
    }

    private void CreateServer()
    {
        InitializeConmponent();
        // When reached from the search, this switches the state from searching to waiting for a
        // client.
        isSearching = false;

        try
        {
            Network.Instance.InitializeServer(serverName, 2, 25000, 15000);
            Debug.Log("Server created...");
            isWaiting = true;
        }
        catch (Exception)
        {
            // On failure the code shows a message and hides the loading screen, and isWaiting
            // stays false.
            isWaiting = false;
            MainUIManager.instance.messageView.ShowView("Failed to initialize game. \n Please try after some time.");
            MainUIManager.instance.loadingScreen.HideLoadingScreen();
        }
    }

    private void NetworkManager_onNetworkServerInitialized()
    {
        
    }

    private void NetworkManager_onServerFound(NetworkServer server)
    {
        Debug.Log("Server Found " + server.name);
        // Only a server with the same name is joined. Stopping coroutines here keeps the search
        // from falling back to hosting.
        if (server.name.Equals(serverName))
        {
            Network.Instance.ConnectToServer(server.address, server.port);
            StopAllThreds();
        }
    }

    private void NetworkManager_onConnectedToNetworkServer()
    {
        StopAllThreds();
        // vieID comes from the player id of Unity's built-in Network class.
        MultiPlayerManager.Instance.SendMyNetworkNames(
            new NetworkPlayerConfig
            {
                vieID = UnityEngine.Network.player.ToString(),
                playerName = DataManager.Instance.userName,
				characterID = DataManager.Instance.selectedCharacterIndex
            }
        );
    }

    private void MultiPlayerManager_onNetworkStartGame(int seed)
    {
        StopAllThreds();
        MainUIManager.instance.loadingScreen.HideLoadingScreen();
    }

    private void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info)
    {
        // Ignored once the component is neither searching nor waiting.
        if (isSearching || isWaiting)
        {
            CancelConnection();
            StopAllThreds();
            Network.Instance.DisconnectFromNetwork();
        }
    }

    private void MultiPlayerManager_onNetworkPlayerUpdate()
    {
        // Only the host, once more than one player is listed, tells everyone to start; clients
        // hide their loading screen in the start-game handler instead.
        if (MultiPlayerManager.Instance.networkPlayers.Count > 1 && UnityEngine.Network.isServer)
        {
            MultiPlayerManager.Instance.SendStartNetworkGame();
            MainUIManager.instance.loadingScreen.HideLoadingScreen();
        }
    }

    IEnumerator SearchForServer()
    {
        // Started by name so that the StopCoroutine call below can end it when the time limit runs
        // out.
        StartCoroutine("RefreshServerHelper");
        yield return new WaitForSeconds(maxAllowedSearchTime);
        StopCoroutine("RefreshServerHelper");
        StartCoroutine("CreateAndWait");
    }

    IEnumerator RefreshServerHelper()
    {
        while (true)
        {
            // Loops until it is stopped by name or by StopAllCoroutines.
            Network.Instance.RefreshServers(15001);
            yield return new WaitForSeconds(refreshTime);
        }
    }

    IEnumerator CreateAndWait()
    {
        CreateServer();
        yield return 0;
    }
    
}
