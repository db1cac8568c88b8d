/*
 * Picks and runs a chest power for the current player. OpenChest, OpenChestOnBoard and
 * OpenChestOnBoardManual set the opening flags and then call OpenChestWithPowers, which builds the
 * candidate list from the player's unlocked power upgrades. OpenRandomChest filters that list and
 * picks one entry. SetPowerBehaviour attaches the chosen entry as a component and starts
 * ExecutePower, which animates the chest and calls IPower.Execute. Power components read
 * chestOpenOnBoard and isManualOpenChest back through the static Instance, so the flags must be
 * set before a power runs. ChestPowersDataTemplate holds the serializable per-player effect lists
 * that some powers append to.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class ChestManager : MonoBehaviour
{
    /// <summary>
    /// =====================================
    /// Chest Manager is used for opening  chests
    /// =====================================
    /// </summary>
    public IPower power;
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken; power components reach the
    /// manager's flags and template through it.
    /// </summary>
    public static ChestManager Instance;

    [Header("Direct jump & swap specific template")]
    public DarkSpellTemplate directJumpTemplate;
    public List<PowerProbability> powersProbablity = new List<PowerProbability>();
    /// <summary>
    /// Read by power components in Execute: false makes them move the camera to the dice view and
    /// wait 0.2 s first, while true starts their on-board sequence directly.
    /// </summary>
    public bool chestOpenOnBoard = false;
    public bool giftChest = false;
    /// <summary>
    /// When true, powers leave out their closing CheckForElementsOnStep call; DirectJump instead
    /// passes false as its last argument.
    /// </summary>
    public bool isManualOpenChest = false;
    public bool isPowerTest = false;
    /// <summary>
    /// Types listed here are removed from the candidates in OpenRandomChest when a dice throw
    /// follows execution or when the previous random chest gave one of them, so the random chest
    /// never gives two of them in a row.
    /// </summary>
    internal List<Type> negativePowersWithDirectTurn = new List<Type> { typeof(DiceSubtractor), typeof(JumpBackChest), typeof(RowMinusChest) };
    public int chestPlayerIndex = -1;
    /// <summary>
    /// Only OpenChest assigns this. Board openings keep the previous value, which starts as -1, and
    /// ExecutePower and GetCurrentChestPos pass it to MagicalChestGenerator.
    /// </summary>
    private int chestNoToOpen = -1;
    /// <summary>
    /// Set only by SetPowerBehaviour; the OpenChestWith methods at the end of the class attach
    /// powers without updating it.
    /// </summary>
    internal Type lastOpenedPower = null;

    void Awake()
    {
        // The instance and the type table are prepared here so both exist before any opening,
        // which indexes powers1.
        Instance = this;
        lastOpenedPower = null;
        InitializePowersList();
    }

    /// <summary>
    /// Opens the chest.
    /// </summary>
    /// <param name="chestNo">Chest no.</param>
    public void OpenChest(int chestNo)
    {
        // Off-board opening: the chest number is kept for the chest animation. isManualOpenChest
        // is left as the previous call set it.
        chestOpenOnBoard = false;
        chestNoToOpen = chestNo;
        OpenChestWithPowers();
    }


    /// <summary>
    /// Opens the chest on board.
    /// </summary>
    /// <param name="chestPlayerIndex">Turn index.</param>
    /// <param name="giftChest">If set to <c>true</c> gift chest.</param>
    public void OpenChestOnBoard(int chestPlayerIndex = -1, bool giftChest = false)
    {
        // On-board opening: the player index and gift flag are stored on the manager, and
        // isManualOpenChest false lets the power run its own step check at the end.
        this.chestPlayerIndex = chestPlayerIndex;
        this.giftChest = giftChest;
        chestOpenOnBoard = true;
        isManualOpenChest = false;
        OpenChestWithPowers();
    }

    /// <summary>
    /// Opens the chest on board manual.
    /// </summary>
    /// <param name="chestPlayerIndex">Chest player index.</param>
    /// <param name="giftChest">If set to <c>true</c> gift chest.</param>
    public void OpenChestOnBoardManual(int chestPlayerIndex = -1, bool giftChest = false)
    {
        // Identical to OpenChestOnBoard except that isManualOpenChest is true, so the power skips
        // its closing step check.
        this.chestPlayerIndex = chestPlayerIndex;
        this.giftChest = giftChest;
        chestOpenOnBoard = true;
        isManualOpenChest = true;
        OpenChestWithPowers();
    }

    /// <summary>
    /// Gets the current chest position.
    /// </summary>
    /// <returns>The current chest position.</returns>
    public Vector3 GetCurrentChestPos()
    {
        // Uses chestNoToOpen, so after only board openings this asks for chest -1.
        return MagicalChestGenerator.Instance.GetChestPos(chestNoToOpen);
    }

    /// <summary>
    /// Determines whether this instance is gift chest.
    /// </summary>
    /// <returns><c>true</c> if this instance is gift chest; otherwise, <c>false</c>.</returns>
    public bool IsGiftChest()
    {
        // Unity's integer Random.Range excludes the upper bound, so the roll is 0 to 100. It
        // passes when it is at most GlobalProperties.totalGameplayStair, and a gift is offered
        // only if the current player also holds no power.
        if (UnityEngine.Random.Range(0, 101) <= GlobalProperties.totalGameplayStair)
        {
            if (GameManager.Instance.currentPlayer.HasPower() == false)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the gifting player index.
    /// </summary>
    /// <returns>The gifting player index.</returns>
    public int GetGiftingPlayerIndex()
    {
        // Re-rolls until the index differs from turnCounter, so the loop can only end with at
        // least two players; the exclusive maximum keeps the index inside Players.
        int playerIndex = UnityEngine.Random.Range(0, GameManager.Instance.Players.Count);
        while (playerIndex == GameManager.Instance.turnCounter)
        {
            playerIndex = UnityEngine.Random.Range(0, GameManager.Instance.Players.Count);
        }
        Debug.Log("Gifting Turn Index : " + playerIndex);
        return playerIndex;
    }

    List<Type> powers;
    Dictionary<PowerType, Type> powers1;

    void InitializePowersList()
    {
        // Flat list of chest power types; OpenChestWithPowers builds its candidates from powers1,
        // not from this list.
        powers = new List<System.Type> { typeof(DirectJump),
                                         typeof(Zzzzz),typeof(DiceMultiplier),typeof(Shield),typeof(SwapPosition),
                                         typeof(AllLadder), typeof(AllSnakes), typeof(DiceAddition),typeof(DiceSubtractor),typeof(JumpForward),typeof(JumpBackChest),
                                         typeof(LadderMagnet), typeof(NextLadder),typeof(HelicopterPower),typeof(WingsPower),typeof(Crazy6)
                                        ,typeof(RowPlus), typeof(RowMinusChest)
        };
        // Maps each upgrade's PowerType to the component type attached when it is picked,
        // including TwoDice and TwoTurn. A PowerType missing here makes the indexer in
        // OpenChestWithPowers throw KeyNotFoundException.
        powers1 = new Dictionary<PowerType, Type>{ { PowerType.DirectJump, typeof(DirectJump) },
                                                   { PowerType.Zzzzz, typeof(Zzzzz) },
                                                   { PowerType.DiceMultiplier, typeof(DiceMultiplier) },
                                                   { PowerType.Shield, typeof(Shield) },
                                                   { PowerType.SwapPosition, typeof(SwapPosition) },
                                                   { PowerType.AllLadders, typeof(AllLadder) },
                                                   { PowerType.AllSnakes, typeof(AllSnakes) },
                                                   { PowerType.DiceAddition, typeof(DiceAddition) },
                                                   { PowerType.DiceSubtractor, typeof(DiceSubtractor) },
                                                   { PowerType.JumpForward, typeof(JumpForward) },
                                                   { PowerType.JumpBackward, typeof(JumpBackChest) },
                                                   { PowerType.LadderMagnet, typeof(LadderMagnet) },
                                                   { PowerType.ClimbNextLadder, typeof(NextLadder) },
                                                   { PowerType.Helicopter, typeof(HelicopterPower) },
                                                   { PowerType.WingsPower, typeof(WingsPower) },
                                                   { PowerType.Crazy6, typeof(Crazy6) },
                                                   {PowerType.RowPlus, typeof(RowPlus)},
                                                    {PowerType.RowMinus, typeof(RowMinusChest)},
                                                    { PowerType.TwoDice, typeof(TwoDice) },
                                                    { PowerType.TwoTurn, typeof(TwoTurn) }
        };
    }

    void OpenChestWithPowers()
    {
        // The opened-box counter is raised before any power is chosen.
        DataManager.Instance.UpdateTotalMystryBoxOpened(1);

        var chestPower = SNLRandom.Range(0, 101);

        // Candidates are only the current player's unlocked upgrades, in the order returned. If
        // none is unlocked, OpenRandomChest falls back to DirectJump.
        var chests = MultiPlayerManager.Instance.GetPowerUpgrade(GameManager.Instance.currentPlayer.playerId).Where(f=>f.isLocked == false).ToList();
        selectedPowers = new List<Type>();
        foreach (var cp in chests)
        {
            selectedPowers.Add(powers1[cp.powerType]);
        }

        //swap with player check
        if (SwapPosition.GetSwapPlayerId() == -1)
        {
            // When GetSwapPlayerId returns -1, the swap power is taken out of the candidates.
            selectedPowers.Remove(typeof(SwapPosition));
        }
        OpenRandomChest();
    }

    List<Type> selectedPowers;

    void OpenRandomChest()
    {
        // Example: the candidates are Shield, DiceSubtractor and JumpBackChest, and
        // lastOpenedPower is DiceSubtractor. Both negative types are removed, which leaves only
        // Shield.
        if (BoardView.instace.wannaThrowDiceAfterExecution
            || (lastOpenedPower != null && negativePowersWithDirectTurn.Where(i => i == lastOpenedPower).Count() > 0))
        {
            selectedPowers.RemoveAll(x => negativePowersWithDirectTurn.Contains(x));
        }
        // The index is drawn before the empty check; an empty list is replaced by a one-item
        // DirectJump list, and the index is forced to 0.
        int powerIndex = SNLRandom.Range(0, selectedPowers.Count);
        if (selectedPowers.Count == 0)
        {
            selectedPowers = new List<Type>() { typeof(DirectJump) };
            powerIndex = 0;
        }
        Debug.Log("total selectred powers : " + selectedPowers.Count + " | random selected pwoers : " + powerIndex);
        SetPowerBehaviour(powerIndex);
    }

    /// <summary>
    /// Disposing first destroys the previous power component and clears the field before the new
    /// component is attached.
    /// </summary>
    void SetPowerBehaviour<T>()
    {
        if (power != null)
        {
            power.Dispose();
            power = null;
        }
        power = (IPower)gameObject.AddComponent(typeof(T));
        lastOpenedPower = typeof(T);
        StartCoroutine(ExecutePower());
    }

    void SetPowerBehaviour(int powerTypeIndex)
    {
        if (power != null)
        {
            power.Dispose();
            power = null;
        }
        // The candidate type is added to this GameObject and cast to IPower, so every type in
        // powers1 must implement IPower for the cast to succeed.
        power = (IPower)gameObject.AddComponent(selectedPowers[powerTypeIndex]);
        lastOpenedPower = selectedPowers[powerTypeIndex];
        StartCoroutine(ExecutePower());
    }

    /// <summary>
    /// return true if given power is on probablity table with enough probablity to open.
    /// </summary>
    /// <returns><c>true</c>, if probability was gotten, <c>false</c> otherwise.</returns>
    /// <param name="percent">Percent.</param>
    bool GetProbability(int percent)
    {
        // True when the SNLRandom roll is at most percent, so a higher percent gives true more
        // often.
        if (SNLRandom.Range(1, 101) <= percent)
            return true;
        return false;
    }

    /// <summary>
    /// Executes the power.
    /// </summary>
    /// <returns>The power.</returns>
    IEnumerator ExecutePower()
    {
        // After a half-second pause the chest opens. Closing is scheduled 2 s later in its own
        // coroutine, so it runs alongside the power, and Execute is called last.
        yield return new WaitForSeconds(0.5f);
        MagicalChestGenerator.Instance.OpenChest(chestNoToOpen);
        StartCoroutine(CloseChestByDelay());
        power.Execute();
    }

    /// <summary>
    /// Closes the chest by delay.
    /// </summary>
    /// <returns>The chest by delay.</returns>
    IEnumerator CloseChestByDelay()
    {
        yield return new WaitForSeconds(2);
        MagicalChestGenerator.Instance.CloseChest(chestNoToOpen);
    }


    /// <summary>
    /// Opens the chest with reverse snake.
    /// </summary>
    public void OpenChestWithReverseSnake()
    {
        // Attaches and runs the power at once, with no chest animation, no flag changes and no
        // update to lastOpenedPower.
        if (power != null)
        {
            power.Dispose();
            power = null;
        }
        power = (IPower)gameObject.AddComponent(typeof(ReverseSnakePowerBehaviour));
        power.Execute();
    }
	
	/// <summary>
    /// Opens the chest with jump backward.
    /// </summary>
    public void OpenChestWithJumpBack()
	{
		if (power != null)
        {
            power.Dispose();
            power = null;
        }
		// The flags are set before Execute so the attached power sees an on-board, non-manual
		// opening.
		isManualOpenChest = false;
        chestOpenOnBoard = true;
		power = (IPower)gameObject.AddComponent(typeof(JumpBackward));
		power.Execute();
	}
    public void OpenChestWithRowMinus()
    {
        if (power != null)
        {
            power.Dispose();
            power = null;
        }
        isManualOpenChest = false;
        chestOpenOnBoard = true;
        // Attaches RowMinus, while the random chest uses RowMinusChest for PowerType.RowMinus.
        power = (IPower)gameObject.AddComponent(typeof(RowMinus));
        power.Execute();
    }
}

/// <summary>
/// Serializable store of per-player chest effects. DiceMultiplier and DiceSubtractor append to
/// their lists through GameManager.Instance.chestPowerDataTemplate.
/// </summary>
[Serializable]
public class ChestPowersDataTemplate
{
    public List<int> turnSkeepList;
    public List<DiceValueMultiplier> playersDiceValMultipliers;
    public List<DiceValueAddition> playerDiceValueAddition;
    public List<DiceValueSubtractor> playerDiceValueSubtractor;
    public List<ReversePlayPlayers> reversePlayList;
    public List<int> twoTurnPlayList;
    public List<int> playSixList;
    public List<int> avoidNextLadderList;
    public List<int> avoidNextChestList;
    public List<JumpBackPowerInfo> jumpBackList;
    public List<int> rowMinusList;

    public int chestSeed;

    /// <summary>
    /// Every list is created here so callers can add entries without null checks, and chestSeed
    /// starts at 0.
    /// </summary>
    public ChestPowersDataTemplate()
    {
        turnSkeepList = new List<int>();
        playersDiceValMultipliers = new List<DiceValueMultiplier>();
        reversePlayList = new List<ReversePlayPlayers>();
        twoTurnPlayList = new List<int>();
        playSixList = new List<int>();
        avoidNextLadderList = new List<int>();
        avoidNextChestList = new List<int>();
        playerDiceValueAddition = new List<DiceValueAddition>();
        playerDiceValueSubtractor = new List<DiceValueSubtractor>();
        jumpBackList = new List<JumpBackPowerInfo>();
        rowMinusList = new List<int>();
        chestSeed = 0;
    }
}
