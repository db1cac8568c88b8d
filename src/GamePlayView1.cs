/*
 * Drives the in-game HUD: it picks the local or network set of player panels, writes the turn
 * text, each player's position and change, and shows which of the next six squares hold ladders or
 * snakes. SetPlayersAccordingToMode changes which IndividualPLayer array totalPlayers points to,
 * so it has to run before the methods that index totalPlayers. Player ids from GameManager are
 * turned into panel slots through sortedPlayerIDs in GetCurrentPlayerId. The snake and ladder hint
 * is rebuilt on enable and after each PlayerControl.myTurnOver event, from the current player's
 * stair position and the board lookups on SandLGenration.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GamePlayView1 : MonoBehaviour
{
    public GameObject localMultiPlayer, networkMultiPlayer;
    public Text informationText;
    /// <summary>
    /// The active panel set, which SetPlayersAccordingToMode assigns to one of the two arrays
    /// below.
    /// </summary>
    public IndividualPLayer[] totalPlayers;
    public IndividualPLayer[] totalMultiPlayers;
    public IndividualPLayer[] totalNetworkMultiPlayers;
    public GameObject laddersInfoObj, snakesInfoObj;
    public Text ladderInfoValueText, snakesInfoValueText;

    public GameObject gameSpeedButton;
    public Text gameSpeedText;

    int currentPlayerId;
    /// <summary>
    /// Player ids in display order, stored as 1-based values; GetCurrentPlayerId searches it to
    /// turn a 0-based id into an index of totalPlayers.
    /// </summary>
    public List<int> sortedPlayerIDs = new List<int>();

    public int CurrentStairsPos
    {
        get { return GameManager.Instance.currentPlayer.currentStairPosition; }
    }

    void Start()
    {
    }

    void OnPlayerTurnOver()
    {
        SetSnakesAndLaddersInfo();
    }

    void OnEnable()
    {
        SetPlayersUI();
        SetSnakesAndLaddersInfo();
        // A static event keeps its subscribers, so this must pair with the removal in OnDisable;
        // otherwise a disabled view would still rebuild its hints on every turn.
        PlayerControl.myTurnOver += OnPlayerTurnOver;
    }

    void OnDisable()
    {
        PlayerControl.myTurnOver -= OnPlayerTurnOver;
    }

    public void ShowPlayerInformation(Animator animatorToPlay, bool isOpen)
    {
        // The Animator's canOpen bool gets the negation of isOpen, so passing true sets it to
        // false.
        animatorToPlay.SetBool("canOpen", !isOpen);
    }

    public void SetCurrentStairStatus(int currentStair)
    {
        // Clamped to 0..99 before it is shown, e.g. 104 shows as 99 and -2 shows as 0.
        currentStair = Mathf.Clamp(currentStair, 0, 99);
        totalPlayers[GetCurrentPlayerId(GameManager.Instance.currentPlayer.playerId)].SetPlayerPosition(currentStair);
    }

    public void SetPlayersAccordingToMode(bool isNetworkMultiPlayerSelected)
    {
        if (isNetworkMultiPlayerSelected)
        {            
            totalPlayers = totalNetworkMultiPlayers;
            networkMultiPlayer.SetActive(true);
            localMultiPlayer.SetActive(false);
        }
        else
        {
            networkMultiPlayer.SetActive(false);
            localMultiPlayer.SetActive(true);
            totalPlayers = totalMultiPlayers;
        }
    }

    public void SetPlayerStatus(int currentPlayerId)
    {
        totalPlayers[GetCurrentPlayerId(currentPlayerId)].SetPlayerIncrementDecrementValue();
    }

    public void SetInformationText(int currentTurn)
    {
        // A negative turn clears the text; otherwise currentTurn indexes totalPlayers directly,
        // without the sortedPlayerIDs mapping the other methods use.
        if (currentTurn >= 0)
            informationText.text = totalPlayers[currentTurn].playerName.text + "'s Turn";
        else
            informationText.text = string.Empty;
    }

    public void OnGameSpeedClick()
    {
        int currentValue = GameManager.Instance.SetGameSpeed();

        // GameManager.SetGameSpeed returns the new setting; 0 shows the label "2X" and any other
        // value shows "1X".
        if (currentValue == 0)
        {
            gameSpeedText.text = "2X";
        }
        else
        {
            gameSpeedText.text = "1X";
        }
    }

    void HandleonSceneLoad(int sceneId)
    {
        if (sceneId == 1)
        {
            SetSnakesAndLaddersInfo();
            SetPlayersUI();
        } 
    }

    /// <summary>
    /// Finds the slot whose stored id equals currentTurn + 1, e.g. with sortedPlayerIDs {3,1,2},
    /// turn 0 matches value 1 and returns 1. With no match it returns sortedPlayerIDs.Count, one
    /// past the last slot.
    /// </summary>
    int GetCurrentPlayerId(int currentTurn)
    {
        for (int i = 0; i < sortedPlayerIDs.Count; i++)
        {
            if (sortedPlayerIDs[i] == currentTurn + 1)
            {
                return i;
            }
        }
        return sortedPlayerIDs.Count;
    }

    void SetPlayersUI()
    {
    }

    void SortPlayerIds()
    {
    }

    void SetSnakesAndLaddersInfo()
    {
        string laddersValue = string.Empty;
        string snakesValue = string.Empty;
        int count = 0;
        // Scans the current square and the next six, capped at 100, and count holds the offset
        // from the current square. From square 10, a ladder on 13 adds "+3,"; from 97, only
        // squares 97 to 100 are checked.
        for (int i = CurrentStairsPos; i <= Mathf.Clamp(CurrentStairsPos + 6, 0, 100); i++)
        {
            // Ladders are checked first, so a square that reports both appears only in the ladder
            // list.
            if (SandLGenration.Instance.CheckForLadderPostion(i) > 0)
            {
                laddersValue += "+" + count + ",";
            }
            else if (SandLGenration.Instance.CheckForSnakePostion(i) > 0)
            {
                snakesValue += "+" + count + ",";
            }
            count++;
        }

        // Drops the trailing comma, e.g. "+1,+4," becomes "+1,+4".
        if (laddersValue != string.Empty)
        {
            laddersValue = laddersValue.Substring(0, laddersValue.Length - 1);
        }

        if (snakesValue != string.Empty)
        {
            snakesValue = snakesValue.Substring(0, snakesValue.Length - 1);
        }

        SetLaddersInfo(laddersValue);
        SetSnakesInfo(snakesValue);

        Debug.Log("YES");
    }

    /// <summary>
    /// An empty list hides the info object instead of showing blank text.
    /// </summary>
    void SetLaddersInfo(string laddersValue)
    {
        if (laddersValue != string.Empty)
        {
            laddersInfoObj.SetActive(true);
            ladderInfoValueText.text = laddersValue;
        }
        else
        {
            laddersInfoObj.SetActive(false);
        }
    }

    void SetSnakesInfo(string snakesValue)
    {
        if (snakesValue != string.Empty)
        {
            snakesInfoObj.SetActive(true);
            snakesInfoValueText.text = snakesValue;
        }
        else
        {
            snakesInfoObj.SetActive(false);
        }
    }

    public void DisableInfo()
    {
        laddersInfoObj.SetActive(false);
        snakesInfoObj.SetActive(false);
    }
}
