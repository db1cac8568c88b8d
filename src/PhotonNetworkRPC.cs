/*
 * Receives the RPCs sent by PhotonNetworkConnection; each [PunRPC] method name matches one of the
 * strings used there. Most methods turn a JSON string back into its type and hand it to a static
 * Raise method on MultiPlayerManager. The scene-loaded, ready, turn-over and timer RPCs instead
 * change counters or flags on MultiPlayerManager.Instance directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PhotonNetworkRPC : MonoBehaviour {

	[PunRPC]
	public void OnNetworkName(string detail)
	{
		 MultiPlayerManager.RaiseOnNetworkPlayerDetailReceived(JsonConvert.DeserializeObject<NetworkPlayerConfig>(detail));
	}
		
	[PunRPC]
	public void AllNetworkNames(string data)
	{
		MultiPlayerManager.RaiseOnNetworkAllNameReceived(JsonConvert.DeserializeObject<Dictionary<string, NetworkPlayerConfig>>(data));
	}

	[PunRPC]
	public void StartGame(int seed)
	{
		MultiPlayerManager.RaiseOnNetworkStartGame(seed);
	}

    [PunRPC]
    public void NextTurnRPC(int tunrNo)
	{
        MultiPlayerManager.RaiseOnNetworkNextTurn(tunrNo);
	}

	[PunRPC]
	public void SceneLoadedConfirmationRPC()
	{
		MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation++;
        // Fires when the confirmations equal the number of players still connected, e.g. 3
        // networkPlayers with 1 listed as disconnected fires on the 2nd confirmation. Because it
        // tests equality, it fires only when the count reaches exactly that number.
        // SendSceneLoadedConfirmation targets All, so each client counts its own confirmation too.
        if (MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation == MultiPlayerManager.Instance.networkPlayers.Count - MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Count)
		{
			MultiPlayerManager.Instance.SendReadyToPlayGame();
		}
	}

	[PunRPC]
	public void SendDiceThrowRPC(string data)
	{
		MultiPlayerManager.RaiseOnNetworkDiceThrow((JsonConvert.DeserializeObject<DiceThrowData>(data)));
	}

	[PunRPC]
	public void SendDiceCountRPC(int no,Vector3 diceAngle)	
	{
		MultiPlayerManager.RaiseOnNetworkDiceCount(no,diceAngle);
	}

	[PunRPC]
	public void ReadyToPlayGameRPC()
	{
        MultiPlayerManager.Instance.isReadyToPlayGame = true;
        MultiPlayerManager.Instance.SetReadyToPlayPlayers();
    }

	[PunRPC]
	public void DiceDataRPC(string data)
	{
        // The ping is read when the message arrives, as a round trip in milliseconds, and passed
        // along with the dice data.
        int ping = PhotonNetwork.GetPing();
        MultiPlayerManager.RaiseOnNetworkDiceData(JsonConvert.DeserializeObject<DiceData>(data), ping);
        
    }

	[PunRPC]
	public void TurnOverRPC()
	{
        // Each TurnOverRPC, sent to All, adds one to readyToPlayPlayers before CheckForTurnTimer
        // evaluates the count.
        MultiPlayerManager.Instance.readyToPlayPlayers++;
        MultiPlayerManager.Instance.CheckForTurnTimer();
	}

    [PunRPC]
    public void TimeTurnOverRPC(int turnID)
    {
        MultiPlayerManager.RaiseOnNetworkPlayerTurnOver(turnID);
    }

    [PunRPC]
    public void StartNetworkTimerRPC()
    {
        MultiPlayerManager.Instance.StartNetworkTimer();
    }

    [PunRPC]
    public void OnOpponentPowerUpgradeState(string data)
    {
        // The data is stored first, so playerInfo is read from the field that was just set.
        MultiPlayerManager.Instance.opponentInfo = JsonConvert.DeserializeObject<MultiplayerInformation>(data);
        MainUIManager.instance.gamePlayMutliplayer.SetOpponentInformation(MultiPlayerManager.Instance.opponentInfo.playerInfo);
    }
}
