/*
 * Implements INetwork with every method left empty, so code holding it can call any send without a
 * check and nothing is transmitted. It keeps no state, and its constructor takes no arguments.
 */
using UnityEngine;

public class NullConnection : INetwork {

	public NullConnection()
	{
	}

	public void SendMyDetail(string detail)
	{
	}

	public void SendAllNetworkNames(string detail)
	{
	}

	public void SendStartGame(int seed)
	{
	}

    public void SendNextTurn(int turnNo)
	{
	}

	public void SendSceneLoadedConfirmation()
	{
	}

	public void SendDiceThrow(DiceThrowData data)
	{
	}


	public void SendDiceCount(int diceNo,Vector3 v)
	{
	}


	public void SendReadyToPlayGame()
	{
	}

	public void SendDiceData(DiceData data)
	{
	}

    public void SendTurnExcecuted()
	{
	}

    public void SendDisconnectedPlayerId(int id)
    {
    }

    public void SendTimeOver(int turnID)
    {
    }

    public void StartNetworkTimer()
    {
    }

    public void SendMyPowerUpgrades(MultiplayerInformation playerInfo)
    {
    }
}
