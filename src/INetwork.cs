using UnityEngine;

/// <summary>
/// The game's match connection: one implementation per transport (Node game server, Photon, LAN, none),
/// called by MultiPlayerManager to send the match messages.
/// </summary>
public interface INetwork
{
	void SendMyDetail(string detail);
	void SendAllNetworkNames(string detail);
	void SendStartGame(int seed);
	void SendNextTurn(int turnNo);
	void SendSceneLoadedConfirmation();
	void SendDiceThrow(DiceThrowData data);
	void SendDiceCount(int diceNo, Vector3 v);
	void SendReadyToPlayGame();
	void SendDiceData(DiceData data);
	void SendTurnExcecuted();
	void SendDisconnectedPlayerId(int id);
	void SendTimeOver(int turnID);
	void StartNetworkTimer();
	void SendMyPowerUpgrades(MultiplayerInformation playerInfo);
}
