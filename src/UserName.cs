/*
 * Sets up player name entry. Enabling it starts gameplay music and puts the game in dice mode, and
 * SetTextFields shows one input and one label per player.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserName : MonoBehaviour
{

    public static UserName Instance;

    //input name 
    public string networkUserName;

    //name
    public List<string> names;
    public List<UIInput> playerName = new List<UIInput>();
    public List<UILabel> playerLabel = new List<UILabel>();
    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        SoundManager.soundInstance.PlayGamePlayMusic();
        GameManager.Instance.gameState = GameStatus.DiceMode;
    }
    public void SetTextFields()
    {
        // Both lists need at least four entries. With totalPlayers 2, slots 0 and 1 end up visible
        // and slots 2 and 3 hidden.
        for (int x = 0; x < 4; x++)
        {
            playerName[x].gameObject.SetActive(false);
            playerLabel[x].gameObject.SetActive(false);
        }
        int index = 0;
        if (!GlobalProperties.isMultiplayer)
            index = GlobalProperties.totalPlayers;
        for (int x = 0; x < GlobalProperties.totalPlayers; x++)
        {
            playerName[x].gameObject.SetActive(true);
            playerLabel[x].gameObject.SetActive(true);
        }
    }

}
