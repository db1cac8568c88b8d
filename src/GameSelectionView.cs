/*
 * Routes game-selection buttons: the single-player and local two- to four-player choices all go
 * through StarGameWithPlayer, which loads the scene at build index 1.
 */
using UnityEngine;

public class GameSelectionView :Singleton<GameSelectionView> {
    void OnEnable()
    {
        
    }

    public void OnBack()
    {
       
    }

    public void SinglePlayerSelection()
    { 
        StarGameWithPlayer(1);   
    }

    //-------------- LOCAL MULTIPLAYER OPTIONS ------------------

    public void MultiPlayerTwo()
    {
        StarGameWithPlayer(2);        
    }

    public void MultiPlayerThree()
    {
        StarGameWithPlayer(3);       
    }

    public void MultiPlayerFour()
    {
        StarGameWithPlayer(4);        
    }



    //---------------- NETWORK MULTIPLAYER OPTIONS --------------------
    public void NWMultiPlayerTwo()
    {
        
    }

    public void NWMultiPlayerThree()
    {

    }

    public void NWMultiPlayerFour()
    {
       
    }

    /// <summary>
    /// Loads by build index and replaces the current scene, so every player count loads the same
    /// scene.
    /// </summary>
    void StarGameWithPlayer(int numberOfPlayers)
    {
        
        Application.LoadLevel(1);

    }

}
