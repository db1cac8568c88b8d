/*
 * Runs one player's panel in the HUD: the position text, the signed change since the previous
 * update with an up or down arrow, a turn highlight, and a row of power icons. index selects both
 * the entry in GameManager.Instance.Players and the player id matched in the chest power template
 * lists. SetPowerData destroys the old icons and builds one icon per held power from those lists
 * and the PlayerControl counters, and SetTurn calls it every time the turn flag is set.
 * SetPlayerIncrementDecrementValue reads the position back from its text, so SetPlayerPosition
 * must run first for the change to reflect a move.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class IndividualPLayer : MonoBehaviour 
{
	public Animator animation, turnViewAnimator;
    public Text playerName;
    public Text playerPosition;
    public Text incrementDecrementText;

    public GameObject incrementArrow, decrementArrow, turnHighlighter, powerPrefab;
    public RectTransform powerContainer;
    public Text multiplayerDiceCount;
    /// <summary>
    /// Shared key into GameManager.Instance.Players and into the player ids stored in
    /// ChestPowersDataTemplate lists; every icon check depends on it.
    /// </summary>
    public int index;
	/// <summary>
	/// Position at the previous SetPlayerIncrementDecrementValue call, used as the base for the
	/// next difference.
	/// </summary>
	int playerLastPosition;
	int incrementDecrementValue;
	bool isOpen;

    void Start()
    {
        SetInitialValues();
    }

    void OnEnable()
    {
        // Resets the shown position to "0" on every enable, which keeps the text parsable by
        // int.Parse. On the first enable, Start then overwrites it with the real position.
        playerPosition.text = "0";
        multiplayerDiceCount.gameObject.SetActive(false);
    }

    public void RemovePowerData()
    {
        // The count is read once; Destroy takes effect only at the end of the frame, so the
        // children stay in place and GetChild(i) stays valid through the loop.
        int totalPowerContainers = powerContainer.childCount;

        for (int i = 0; i < totalPowerContainers; i++)
        {
            GameObject.Destroy(powerContainer.GetChild(i).gameObject);
        }
    }

    public void SetPowerData()
    {
        ChestPowersDataTemplate chestPowerDataTemplate = GameManager.Instance.chestPowerDataTemplate;
        // Old icons are cleared first so repeated calls don't pile up duplicates; the order of the
        // calls below becomes the sibling order of the new icons.
        RemovePowerData();
        CreateShieldIcon();
        CreateDiceMultiplierIcon(chestPowerDataTemplate);
        CreatePlayReverseIcon(chestPowerDataTemplate);
        CreatePlaySixIcon(chestPowerDataTemplate);
        CreateSkeepTurnIcon(chestPowerDataTemplate);
        CreateTwoTurnIcon(chestPowerDataTemplate);
        CreateAvoidLadderIcon(chestPowerDataTemplate);
        CreateAvoidChestIcon(chestPowerDataTemplate);
        CreateReverseSnakeIcon();
        CreateAllLadderIcon(chestPowerDataTemplate);
        CreateAllSnakeIcon(chestPowerDataTemplate);
        CreateDiceAdditionIcon(chestPowerDataTemplate);
        CreateDiceSubtractorIcon(chestPowerDataTemplate);
        CreateLadderMagnetIcon();
        CreateHelicopterPowerIcon();
        CreateCrazzy6Icon();
        CreateWingsPowerIcon();
        CreateJumpBackIcon();
        CreateRowMinusIcon();
    }

    void CreateJumpBackIcon()
    {
        // Shows one icon whatever the number of matching jump back entries.
        int count = GameManager.Instance.chestPowerDataTemplate.jumpBackList.Where(x => x.playerId == index).Count();

        if (count > 0)
        {
            PlacePowerOfType(PowerType.DirectJump);
        }
    }

    void CreateRowMinusIcon()
    {
        if (GameManager.Instance.chestPowerDataTemplate.rowMinusList.Contains(index))
        {
            PlacePowerOfType(PowerType.RowMinus);
        }
    }

    void CreateCrazzy6Icon()
    {
        // Each counter-based icon reads PlayerControl on Players[index]; a counter of zero or less
        // shows nothing.
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().crazzy6PowerTurns > 0)
            PlacePowerOfType(PowerType.Crazy6);
    }

    void CreateWingsPowerIcon()
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().wingsPowerCount > 0)
            PlacePowerOfType(PowerType.WingsPower);
    }

    void CreateHelicopterPowerIcon()
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().helicopterCount > 0)
            PlacePowerOfType(PowerType.Helicopter);
    }

    void CreateLadderMagnetIcon()
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().ladderMagnetCount > 0)
            PlacePowerOfType(PowerType.LadderMagnet);
    }

    void CreateAllSnakeIcon(ChestPowersDataTemplate temp)
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().allSnakeCounter > 0)
            PlacePowerOfType(PowerType.AllSnakes);
    }

    void CreateAllLadderIcon(ChestPowersDataTemplate temp)
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().allLadderCounter > 0)
            PlacePowerOfType(PowerType.AllLadders);
    }

    void CreateAvoidLadderIcon(ChestPowersDataTemplate temp)
    {
        // A linear scan for index; the break keeps a duplicate entry from adding a second icon.
        for (int i = 0; i < temp.avoidNextLadderList.Count; i++)
        {
            if (temp.avoidNextLadderList[i] == index)
            {
                PlacePowerOfType(PowerType.AvoidNextLadder);
                break;
            }
        }
    }

    void CreateAvoidChestIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.avoidNextChestList.Count; i++)
        {
            if (temp.avoidNextChestList[i] == index)
            {
                PlacePowerOfType(PowerType.AvoidNextChest);
                break;
            }
        }
    }

    void CreateShieldIcon()
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().shieldCount > 0)
            PlacePowerOfType(PowerType.Shield);
    }

    void CreateReverseSnakeIcon()
    {
        if (GameManager.Instance.Players[index].GetComponent<PlayerControl>().reverseSnakeCount > 0)
            PlacePowerOfType(PowerType.ReverseSnake);
    }

    /// <summary>
    /// Only the first matching entry is shown; its index is passed as id, so the multiplier text
    /// comes from the matched entry.
    /// </summary>
    void CreateDiceMultiplierIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.playersDiceValMultipliers.Count; i++)
        {
            if (temp.playersDiceValMultipliers[i].playerId == index)
            {
                PlacePowerOfType(PowerType.DiceMultiplier, i);
                break;
            }
        }
    }

    void CreatePlaySixIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.playSixList.Count; i++)
        {
            if (temp.playSixList[i] == index)
            {
                PlacePowerOfType(PowerType.PlaySix);
                break;
            }
        }
    }

    void CreatePlayReverseIcon(ChestPowersDataTemplate temp)
    {
        // Exists stops at the first entry with this playerId, so at most one icon is added.
        var val = temp.reversePlayList.Exists(i => i.playerId == index);
        if (val)
        {
            PlacePowerOfType(PowerType.ReversePlay);
        }
    }

    void CreateSkeepTurnIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.turnSkeepList.Count; i++)
        {
            if (temp.turnSkeepList[i] == index)
            {
                PlacePowerOfType(PowerType.Zzzzz);
                break;
            }
        }

    }

    void CreateTwoTurnIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.twoTurnPlayList.Count; i++)
        {
            if (temp.twoTurnPlayList[i] == index)
            {
                PlacePowerOfType(PowerType.TwoTurn);
                break;
            }
        }
    }

    void CreateDiceAdditionIcon(ChestPowersDataTemplate temp)
    {
        // As with the multiplier, i is passed so the label reads the addition of the matched
        // entry.
        for (int i = 0; i < temp.playerDiceValueAddition.Count; i++)
        {
            if (temp.playerDiceValueAddition[i].playerId == index)
            {
                PlacePowerOfType(PowerType.DiceAddition, i);
                break;
            }
        }
    }

    void CreateDiceSubtractorIcon(ChestPowersDataTemplate temp)
    {
        for (int i = 0; i < temp.playerDiceValueSubtractor.Count; i++)
        {
            if (temp.playerDiceValueSubtractor[i].playerId == index)
            {
                PlacePowerOfType(PowerType.DiceSubtractor, i);
                break;
            }
        }
    }

    public void PlacePowerOfType(PowerType type, int id = 0)
    {
        RectTransform temp = (Instantiate(powerPrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<RectTransform>();
        // Setting parent keeps the world transform, so the local position and scale are reset
        // afterwards to put the icon at the container origin at unit scale.
        temp.parent = powerContainer;
        temp.localPosition = Vector3.zero;
        temp.localScale = Vector3.one;
        temp.gameObject.SetActive(true);
        // The sprite comes from DataManager by power type; the child text is filled below only for
        // powers that carry a count or value.
        temp.GetComponent<Image>().sprite = DataManager.Instance.GetPowerIconOfType(type);

        // For counter powers, child 0 shows the current count, e.g. a shieldCount of 2 shows "2";
        // types not listed here leave the child as the prefab had it.
        if (type == PowerType.Shield)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().shieldCount.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.AllLadders)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().allLadderCounter.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.AllSnakes)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().allSnakeCounter.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.DiceAddition)
        {
            // id indexes the template list chosen in the Create method, e.g. an addition of 2
            // shows "+2"; for the other types id keeps its default 0 and is not read.
            temp.GetChild(0).GetComponent<Text>().text = "+" + GameManager.Instance.chestPowerDataTemplate.playerDiceValueAddition[id].addition.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.DiceSubtractor)
        {
            temp.GetChild(0).GetComponent<Text>().text = "-" + GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor[id].subtract.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.DiceMultiplier)
        {
            temp.GetChild(0).GetComponent<Text>().text = "x" + GameManager.Instance.chestPowerDataTemplate.playersDiceValMultipliers[id].multiplier.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.LadderMagnet)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().ladderMagnetCount.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.Helicopter)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().helicopterCount.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
        else if (type == PowerType.WingsPower)
        {
            temp.GetChild(0).GetComponent<Text>().text = GameManager.Instance.Players[index].GetComponent<PlayerControl>().wingsPowerCount.ToString();
            temp.GetChild(0).gameObject.SetActive(true);
        }
    }


	/// <summary>
	/// Turns the highlight on or off and rebuilds the icons, so counters changed since the last
	/// turn are shown.
	/// </summary>
	public void SetTurn(bool turn)
	{
        turnViewAnimator.SetBool("isCurrent", turn);
        turnHighlighter.SetActive(turn);
        SetPowerData();
	}

	public void OnViewPlayerInformation()
	{
		isOpen = !isOpen;
	}

	public void SetPlayerPosition(int position)
	{
        // A missing Text reference skips the update.
        if (playerPosition != null)
        {
            playerPosition.text = position.ToString();
        }
	}

	public void SetPlayerIncrementDecrementValue()
	{
		// Parses the shown text, so it throws FormatException if that text isn't an integer. E.g.
		// with a last position of 10, text "14" gives 4 and the up arrow, and text "7" gives -3
		// and the down arrow.
		incrementDecrementValue = int.Parse(playerPosition.text) - playerLastPosition;
		// Stored so that the next call measures from this position.
		playerLastPosition = int.Parse(playerPosition.text);

		incrementDecrementText.text = incrementDecrementValue.ToString();
		if(incrementDecrementValue > 0)
		{
			incrementArrow.SetActive(true);
			decrementArrow.SetActive(false);
		}
		else if(incrementDecrementValue < 0)
		{
			incrementArrow.SetActive(false);
			decrementArrow.SetActive(true);
		}
		else
		{
			// No change hides both arrows.
			incrementArrow.SetActive(false);
			decrementArrow.SetActive(false);
		}
	}

    public void SetMultiplayerDiceCount(int diceCount)
    {
        multiplayerDiceCount.text = diceCount.ToString();
        // The count stays visible until the next OnEnable hides it.
        multiplayerDiceCount.gameObject.SetActive(true);
    }

	void SetInitialValues()
	{
		// With the base at zero, the first difference equals the starting position, e.g. a start
		// on square 0 shows 0 and no arrow.
		playerLastPosition = 0;
        // index must be set before Start runs, because it selects the PlayerControl read here.
        SetPlayerPosition(GameManager.Instance.Players[index].GetComponent<PlayerControl>().currentStairPosition);
		SetPlayerIncrementDecrementValue();
	}
}
