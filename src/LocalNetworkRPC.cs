/*
 * Receives the RPCs sent by LocalNetworkConnection and forwards each to MultiPlayerManager, either
 * through its static Raise methods or by changing fields on its Instance. JSON payloads are
 * deserialized back into their types here, so the method names and argument types must stay in
 * step with the sending side.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class LocalNetworkRPC : MonoBehaviour {

	[RPC]
	public void OnNetworkName(string detail){
		MultiPlayerManager.RaiseOnNetworkPlayerDetailReceived(JsonConvert.DeserializeObject<NetworkPlayerConfig>(detail));
	}

	[RPC]
	public void AllNetworkNames(string data){
		// The full player table arrives as one JSON dictionary keyed by string.
		Dictionary<string,NetworkPlayerConfig> all = JsonConvert.DeserializeObject<Dictionary<string,NetworkPlayerConfig>>(data);
		MultiPlayerManager.RaiseOnNetworkAllNameReceived (all);
	}

	[RPC]
	public void StartGame(int seed){
		MultiPlayerManager.RaiseOnNetworkStartGame(seed);
	}

	[RPC]
	public void NextTurnRPC(int tunrNo){
		MultiPlayerManager.RaiseOnNetworkNextTurn (tunrNo);
	}

	[RPC]
	public void SceneLoadedConfirmationRPC(){
		MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation ++;

		// The check is for equality, so SendReadyToPlayGame fires once, when the count first
		// reaches the connected players. Example: 4 players with 1 disconnected fires on the third
		// confirmation.
		if (MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation == (MultiPlayerManager.Instance.networkPlayers.Count-MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Count))
		{
			MultiPlayerManager.Instance.SendReadyToPlayGame ();
		}
	}

	[RPC]
	public void SendDiceThrowRPC(string data)
	{
		MultiPlayerManager.RaiseOnNetworkDiceThrow (JsonConvert.DeserializeObject<DiceThrowData>(data));
	}

	[RPC]
	public void SendDiceCountRPC(int no, Vector3 diceAngle){
		MultiPlayerManager.RaiseOnNetworkDiceCount(no, diceAngle);
	}
	[RPC]
	public void ReadyToPlayGameRPC(){
		// Sent with RPCMode.All, so every peer sets this flag, the sender included.
		MultiPlayerManager.Instance.isReadyToPlayGame = true;
		MultiPlayerManager.Instance.SetReadyToPlayPlayers();
	}

	[RPC]
	public void DiceDataRPC(string data)
	{
		DiceData diceData = JsonConvert.DeserializeObject<DiceData> (data);
		MultiPlayerManager.RaiseOnNetworkDiceData (diceData, 0f);
	
	}

	/// <summary>
	/// TURNOVER
	/// </summary>
	[RPC]
	public void TurnOverRPC()
	{
		// Each TurnOverRPC received, the sender's own included, adds one before CheckForTurnTimer
		// runs.
		MultiPlayerManager.Instance.readyToPlayPlayers++;

		MultiPlayerManager.Instance.CheckForTurnTimer ();
	}

	[RPC]
	public void SendDisconnectedPlayerId(int turnID)
	{
		MultiPlayerManager.Instance.RemoveDisconnectPlayerFromList (turnID);
	}

	[RPC]
	public void TimeTurnOverRPC(int turnID)
	{
		MultiPlayerManager.RaiseOnNetworkPlayerTurnOver (turnID);
	}

	[RPC]
	public void StartNetworkTimerRPC(){
		MultiPlayerManager.Instance.StartNetworkTimer (); 
	}

	[RPC]
	public void OnOpponentPowerUpgradeState(string data){
		// The opponent info is stored before its playerInfo is pushed to the multiplayer game UI.
		MultiPlayerManager.Instance.opponentInfo = JsonConvert.DeserializeObject<MultiplayerInformation> (data);
		MainUIManager.instance.gamePlayMutliplayer.SetOpponentInformation (MultiPlayerManager.Instance.opponentInfo.playerInfo);
	}

}
