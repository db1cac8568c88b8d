/*
 * Records whether the player chose to host or join a multiplayer game.
 */
using UnityEngine;

public class PanelMultiplayerMode : MonoBehaviour
{
	public bool isHosting;
	public void OnHostGame()
	{
		isHosting = true;
	}

	public void OnJoinGame()
	{
		isHosting = false;
	}
}
