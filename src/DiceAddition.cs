/*
 * Chest power that moves the current player forward by a fixed number of stairs, taken from the
 * player's DiceAddition upgrade level. DiceValueAddition is a serializable pair of a player id and
 * an amount.
 */
using UnityEngine;
using System.Collections;

public class DiceAddition : MonoBehaviour, IPower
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
        // A chest opened off the board first switches to the dice camera and waits 0.2 s.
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
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.DiceAddition);

        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.DiceAddition, powerLevel.upgradeLevel);
        // rndNo is the upgrade's value, not a random draw. Example: a value of 3 at stair 10 moves
        // the player from stair 10 to 13.
        int rndNo = upgrade.value;
        BoardView.instace.uiChest.ShowChest(GameManager.Instance.currentPlayer.playerId, "Move + " + rndNo, PowerType.DiceAddition, GameManager.Instance.currentPlayer.name);
        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        BoardView.instace.uiChest.HideChest();
        // The move happens only for non-manual openings and is applied at once rather than stored
        // in chestPowerDataTemplate. A manual opening only shows the panel.
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            BoardView.instace.MoveManualFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, GameManager.Instance.currentPlayer.currentStairPosition + rndNo);
        }
    }

    public PowerType GetPowerType()
    {
        return PowerType.DiceAddition;
    }
}

[System.Serializable]
public class DiceValueAddition
{
    public int playerId;
    public int addition;

    /// <summary>
    /// Leaves playerId and addition at 0.
    /// </summary>
    public DiceValueAddition()
    {

    }
    public DiceValueAddition(int playerId, int add)
    {
        this.playerId = playerId;
        addition = add;
    }
}
