/*
 * Chest power that picks another player at random and records a subtraction for them, taken from
 * the opener's DiceSubtractor upgrade level. The record goes into chestPowerDataTemplate as a
 * DiceValueSubtractor. ChestManager lists this type among the negative powers it filters.
 */
using UnityEngine;
using System.Collections;

public class DiceSubtractor : MonoBehaviour, IPower
{

    public void Execute()
    {
        // Off-board openings switch to the dice camera and wait 0.2 s first.
        if (!ChestManager.Instance.chestOpenOnBoard)
        {
            StartCoroutine(ExecutePowerByDelay());
        }
        else
        {
            StartCoroutine(ExecutePowerOnBoardByDelay());
        }
    }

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
        var powerLevel = MultiPlayerManager.Instance.GetPowerUpgradeStateLevel(GameManager.Instance.currentPlayer.playerId, PowerType.DiceSubtractor);

        PowerUpgrade upgrade = DataManager.Instance.GetCurrentPowerUpgradeStateWithLevel(PowerType.DiceSubtractor, powerLevel.upgradeLevel);
        int rndNo = upgrade.value;
        // The target is re-rolled until it differs from the opener's id, so at least two players
        // are needed. The id is also used as an index into Players, so ids must match list
        // positions.
        int oppId = GameManager.Instance.currentPlayer.playerId;
        while (oppId == GameManager.Instance.currentPlayer.playerId)
        {
            oppId = SNLRandom.Range(0, GameManager.Instance.Players.Count);
        }
        // The panel shows the target's id and name, not the opener's.
        BoardView.instace.uiChest.ShowChest(oppId, "Move - " + rndNo, PowerType.DiceSubtractor, GameManager.Instance.Players[oppId].GetComponent<PlayerControl>().name);

        yield return new WaitForSeconds(GlobalProperties.powerDisplayTime);
        // The subtraction is stored against the target rather than applied here.
        GameManager.Instance.chestPowerDataTemplate.playerDiceValueSubtractor.Add(new DiceValueSubtractor(oppId, rndNo));
        BoardView.instace.uiChest.HideChest();
        if (ChestManager.Instance.isManualOpenChest == false)
        {
            // Non-manual openings run the step check at the opener's stair.
            BoardView.instace.CheckForElementsOnStep(GameManager.Instance.currentPlayer.currentStairPosition, true, true);
        }
    }
    public PowerType GetPowerType()
    {
        return PowerType.DiceSubtractor;
    }
}

[System.Serializable]
public class DiceValueSubtractor
{
    public int playerId;
    public int subtract;

    public DiceValueSubtractor()
    {

    }
    public DiceValueSubtractor(int playerId, int sub)
    {
        this.playerId = playerId;
        subtract = sub;
    }
}
