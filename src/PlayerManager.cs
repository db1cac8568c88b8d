/*
 * Holds character and pet choices for up to MAX_PLAYERS players and the index of the current
 * player. Other code reaches it through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour 
{
    public static PlayerManager instance;
    public int playerCount;
    public int[] playerCharacters;
    public int[] playerpets;
    public List<GameObject> characterTypes;
    public List<GameObject> petTypes;
    public List<GameObject> inGameCharacters;
    public const int MAX_PLAYERS = 4;
    public int currentPlayer = 0;
    public Camera playerRenderCamera;
    public static float playerRenderCameraDepth;
    void Awake() 
    {
        instance = this;
        // The depth is copied once, so later changes to the camera's depth are not reflected in
        // the static value.
        PlayerManager.playerRenderCameraDepth = playerRenderCamera.depth;
        playerCharacters = new int[MAX_PLAYERS];
        playerpets = new int[MAX_PLAYERS];
        PreRandomPlayers();
    }
    void PreRandomPlayers()
    {
        for (int i = 0; i < MAX_PLAYERS; i++)
        {
            playerCharacters[i] = 0;
            playerpets[i] = 0;
        }
    }
    public void SetCharacterAndPetOfPlayer(int playerNumber, int characterNumber, int petNumber)
    {
        // playerNumber indexes arrays of length MAX_PLAYERS, so it must be 0 to 3; any other value
        // throws IndexOutOfRangeException.
        playerCharacters[playerNumber] = characterNumber;
        playerpets[playerNumber] = petNumber;

    }
    public void SetCurrentPlayer(int currentPlayer)
    {
        this.currentPlayer = currentPlayer;
    }
}
