/*
 * On start, restores single-player defaults and a 50-stair board, and clears any resume state
 * before asking MainUIManager to reset the game.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GlobalProperties.isMultiplayer = false;
        GlobalProperties.totalGameplayStair = 50;
        GlobalProperties.isResumingGame = false;
        GlobalProperties.resumingGameState = null;
        MainUIManager.instance.ActivateCanvasCameras();
        MainUIManager.instance.ResetGame();
	}
}
