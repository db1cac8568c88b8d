/*
 * Chest power that records a multiplier and an extra amount for the current player's next dice
 * value, both taken from the player's DiceMultiplier upgrade level. The record is added to
 * GameManager's chestPowerDataTemplate as a DiceValueMultiplier, the serializable class below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DiceMultiplier : MonoBehaviour, IPower
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Execute this instance.
    /// </summary>
    public void Execute()
    {
        // Off-board openings move the camera to the dice view and wait 0.2 s before the shared
        // sequence.
        if (!ChestManager.Instance.chestOpenOnBoard)
        {
            StartCoroutine(ExecutePowerByDelay());
        }
        else
        {
            StartCoroutine(ExecutePowerOnBoardByDelay());
        }
    }

    /// <summary>
    /// Dispose this object.
    /// </summary>
    public void Dispose()
    {
        Destroy(this);
    }

    IEnumerator ExecutePowerByDelay()
    {
        GameManager.Instance.DicePlayCameraPosition();
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(ExecutePowerOnBoardByDelay());
    }

    IEnumerator ExecutePowerOnBoardByDelay()
    {
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.DiceMultiplier);

        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.DiceMultiplier, powerLevel.upgradeLevel);
        int rndNo = upgrade.value;
        // Example: value 2 with extraValue 1 shows "Dice Value x 2 + 1" under "Next Turn"; when
        // extraValue is 0, the plus part is left out.
        string msg = "Next Turn\nDice Value x " + rndNo;
        if (upgrade.extraValue != 0)
        {
            msg += " + " + upgrade.extraValue;
        }
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, msg, PowerType.DiceMultiplier, GameManager.Instance.currentPlayer.name);
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        // The record is appended only after the display wait. Each opening adds a new entry, even
        // for a player who already has one.
        GameManager.Instance.chestPowerDataTemplate.playersDiceValMultipliers.Add(new DiceValueMultiplier(GameManager.Instance.currentPlayer.playerId, rndNo, upgrade.extraValue));
        BoardView.instace.uiChest.HideChest();
        // Non-manual openings then run the step check at the player's current stair.
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
        }
    }
    public PowerType GetPowerType()
    {
        return PowerType.DiceMultiplier;
    }
}

[System.Serializable]
public class DiceValueMultiplier
{
    public int playerId;
    public int multiplier;

    public int addValue;

    public DiceValueMultiplier() { }

    /// <summary>
    /// multiplier and addValue are copied from the upgrade's value and extraValue.
    /// </summary>
    public DiceValueMultiplier(int playerId, int multiplier, int addValue)
    {
        this.playerId = playerId;
        this.multiplier = multiplier;
        this.addValue = addValue;
    }
}
