/*
 * Implements INetwork over a Unity legacy NetworkView, turning each send into an RPC whose string
 * name must match a method on LocalNetworkRPC. Objects are serialized to JSON strings before
 * sending, while ints and Vector3 go as RPC arguments. RPCMode picks the receivers: Server for the
 * local player's detail, All where the sender must also run the handler, Others otherwise.
 */
using UnityEngine;
using Newtonsoft.Json;

public class LocalNetworkConnection : INetwork {
	public NetworkView nView;
	public LocalNetworkConnection(NetworkView nView){
		this.nView = nView;
	}

	public void SendMyDetail (string detail)
	{
		nView.RPC ("OnNetworkName",RPCMode.Server,detail);
	}

	public void SendAllNetworkNames (string detail)
	{
		nView.RPC ("AllNetworkNames", RPCMode.Others, detail);
	}

	public void SendStartGame (int seed)
	{
		nView.RPC ("StartGame", RPCMode.All, seed);
	}

	public void SendNextTurn (int turnNo)
	{
		nView.RPC ("NextTurnRPC", RPCMode.Others, turnNo);
	}

	public void SendSceneLoadedConfirmation ()
	{
		// All so the sender's own confirmation is also counted in SceneLoadedConfirmationRPC.
		nView.RPC ("SceneLoadedConfirmationRPC", RPCMode.All);
	}

	public void SendDiceThrow(DiceThrowData data){
		nView.RPC ("SendDiceThrowRPC", RPCMode.Others, JsonConvert.SerializeObject(data));
	}

	public void SendDiceCount(int diceNo, Vector3 v){
		nView.RPC ("SendDiceCountRPC", RPCMode.Others, diceNo, v);
	}

	public void SendReadyToPlayGame(){
		nView.RPC ("ReadyToPlayGameRPC", RPCMode.All);
	}

	public void SendDiceData(DiceData data){
		nView.RPC ("DiceDataRPC", RPCMode.Others, JsonConvert.SerializeObject(data));
	}

	public void SendTurnExcecuted () {
		// All so every peer, the sender included, increments readyToPlayPlayers.
		nView.RPC ("TurnOverRPC", RPCMode.All);
	}

	public void SendDisconnectedPlayerId(int id){
		nView.RPC ("SendDisconnectedPlayerId", RPCMode.Others, id);
	}

	public void SendTimeOver (int turnID)
	{
		nView.RPC ("TimeTurnOverRPC", RPCMode.Others, turnID);
	}

	public void StartNetworkTimer ()
	{
		nView.RPC ("StartNetworkTimerRPC", RPCMode.Others);
	}

	public void SendMyPowerUpgrades (MultiplayerInformation playerInfo)
	{
		nView.RPC ("OnOpponentPowerUpgradeState", RPCMode.Others, JsonConvert.SerializeObject(playerInfo));
	}
}
