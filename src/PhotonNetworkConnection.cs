/*
 * Sends game messages over Photon. All but one of its INetwork methods call RPC on the PhotonView
 * given to the constructor, using a method name that PhotonNetworkRPC defines with [PunRPC].
 * Custom objects are serialized to JSON strings with Newtonsoft.Json and deserialized on the
 * receiving side, while ints and Vector3 values are sent as they are. The target decides who runs
 * each call: MasterClient for the player detail; All, including the sender, for start,
 * scene-loaded, ready and turn-over; and Others for the rest.
 */
using Newtonsoft.Json;
using UnityEngine;

public class PhotonNetworkConnection : INetwork {
     public  PhotonView pView;
	public PhotonNetworkConnection(PhotonView nView) {
		
		
		pView = nView;
	}

	public void SendMyDetail(string detail)
	{
		pView.RPC("OnNetworkName", PhotonTargets.MasterClient, detail);
	}

	public void SendAllNetworkNames(string detail)
	{
		pView.RPC("AllNetworkNames", PhotonTargets.Others, detail);
	}

	public void SendStartGame(int seed)
	{
		pView.RPC("StartGame", PhotonTargets.All, seed);
	}

	public void SendNextTurn(int turnNo)
	{
		pView.RPC("NextTurnRPC",PhotonTargets.Others,turnNo);
	}

	public void SendSceneLoadedConfirmation()
	{
		pView.RPC("SceneLoadedConfirmationRPC",PhotonTargets.All);
	}

	public void SendDiceThrow(DiceThrowData data)
	{
		pView.RPC("SendDiceThrowRPC",PhotonTargets.Others,JsonConvert.SerializeObject(data));
	}

	public void SendDiceCount(int diceNo,Vector3 v)
	{
		pView.RPC("SendDiceCountRPC", PhotonTargets.Others, diceNo,v);
	}

	public void SendReadyToPlayGame()
	{
		pView.RPC("ReadyToPlayGameRPC", PhotonTargets.All);	
	}

	public void SendDiceData(DiceData data)
	{
		pView.RPC("DiceDataRPC", PhotonTargets.Others, JsonConvert.SerializeObject(data));
	}

	public void SendTurnExcecuted()
	{
		pView.RPC("TurnOverRPC", PhotonTargets.All);
	}

    public void SendDisconnectedPlayerId(int id)
    {
    }

    public void SendTimeOver(int turnID)
    {
        pView.RPC("TimeTurnOverRPC", PhotonTargets.Others, turnID);
    }

    public void StartNetworkTimer()
    {
        pView.RPC("StartNetworkTimerRPC", PhotonTargets.Others);
    }

    public void SendMyPowerUpgrades(MultiplayerInformation playerInfo)
    {
        pView.RPC("OnOpponentPowerUpgradeState", PhotonTargets.Others, JsonConvert.SerializeObject(playerInfo));
    }
}
