/*
 * Loads a snake-and-ladder board pattern from one of several JSON strings and hands it to
 * listeners and the board view. It also answers where a token ends up when it reaches a snake or
 * ladder end. Awake picks the pattern index and deserializes it, and Start then publishes it
 * through setUpSNL and BoardView. A delayed coroutine toggles marker children on the stair
 * transforms. Each snake or ladder is a dictionary entry whose int pair holds two stair numbers,
 * and those numbers index Stairs directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SandLGenration : MonoBehaviour
{

    /// <summary>
    /// Listeners receive the selected pattern each time SetUpSnakeandLadder runs.
    /// </summary>
    public delegate void SetUpDiceViewSNL(Pattern ptrn);
    public static event SetUpDiceViewSNL setUpSNL;

    public Pattern selectedPattern;
    public List<string> patternJsons;
    public List<Transform> Stairs;
    public List<StairConfig> StairsConfig;
    public Transform stair;
    public static SandLGenration Instance;
    public int parttenNo;

    void Awake() {

        Instance = this;
        // Index 0 is left null so that Stairs and StairsConfig can be indexed by stair number
        // starting at 1. Stair n is child n-1 of stair.
        Stairs.Add(null);
        StairsConfig.Add(null);
        for (int i = 1; i <= GlobalProperties.totalGameplayStair; i++)
        {
            Stairs.Add(stair.GetChild(i-1));
            StairsConfig.Add(Stairs[Stairs.Count - 1].GetComponent<StairConfig>());
        }
       
        // Multiplayer always picks a random board. Single player reuses the saved board index when
        // resuming, so the same layout comes back.
        if (GlobalProperties.isMultiplayer)
        {
            parttenNo = SNLRandom.Range(0, patternJsons.Count);
        }
        else
        {
            if (GlobalProperties.isResumingGame)
            {
                parttenNo = GlobalProperties.resumingGameState.resumeGameBoardIndex;
            }
            else
            {
                parttenNo = SNLRandom.Range(0, patternJsons.Count);
            }
        }
        // parttenNo keeps the source index, so ResetPattern and the switch methods re-read the
        // same JSON later.
        selectedPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
    }

    // Use this for initialization
    void Start () {
        SetRandomPattren();
    }

    public void SetUpSnakeandLadder()
    {
        if (setUpSNL != null)
        { 
            setUpSNL(selectedPattern);
        }
        StartCoroutine(WaitAndEnableDisableStairs());
    }

    public void ResetPattern()
    {
        // Deserializing again discards any snake/ladder swap made by the switch methods.
        selectedPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
        SetUpSnakeandLadder();
        BoardView.instace.SetSnakeAndLadders(selectedPattern);
    }

    public void SwitchToAllLaders() {
        selectedPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
        // A second, unmodified copy is passed to BoardView as the layout before the change.
        Pattern previousPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
        int numberOFLadders = selectedPattern.laderData.Count;
        foreach (var item in selectedPattern.snakData)
        {
            // Keys continue from the existing ladder count. Each pair is reversed so the snake
            // becomes a ladder between the same two stairs: snake {40, 12} becomes ladder {12,
            // 40}.
            selectedPattern.laderData.Add("" + numberOFLadders++, new int[2] { item.Value[1], item.Value[0] });
        }
        selectedPattern.snakData = new Dictionary<string,int[]>();
        SetUpSnakeandLadder();
        BoardView.instace.SetSnakeAndLadders(selectedPattern,previousPattern);
    }

    public void SwitchToAllSnakes()
    {
        selectedPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
        Pattern previousPattern = JsonFx.Json.JsonReader.Deserialize<Pattern>(patternJsons[parttenNo]);
        // Same as SwitchToAllLaders in reverse: each ladder pair is turned around into a snake,
        // and the ladder dictionary is emptied.
        int numberOFLadders = selectedPattern.snakData.Count;
        foreach (var item in selectedPattern.laderData)
        {
            selectedPattern.snakData.Add("" + numberOFLadders++, new int[2] { item.Value[1], item.Value[0] });
        }
        selectedPattern.laderData = new Dictionary<string, int[]>();
        SetUpSnakeandLadder();
        BoardView.instace.SetSnakeAndLadders(selectedPattern, previousPattern);
    }

    public void SetRandomPattren() {       
        SetUpSnakeandLadder();
        BoardView.instace.SetSnakeAndLadders(selectedPattern);
    }

    /// <summary>
    /// Returns the stair a snake sends the token to when position is that snake's head (Value[0]),
    /// or 0 when no snake starts there. Stair 0 is unused, so 0 cannot be a real result. On a match
    /// it shows child 1 on both the head and tail stairs, hides the tail's child 1/1, and enables
    /// the chest at tail - 1.
    /// </summary>
    public int CheckForSnakePostion(int position) {
        foreach (var snake in SandLGenration.Instance.selectedPattern.snakData) {
            if (snake.Value[0] == position) {
                Stairs[snake.Value[0]].GetChild(1).gameObject.SetActive(true);
                Stairs[snake.Value[1]].GetChild(1).gameObject.SetActive(true);
                Stairs[snake.Value[1]].GetChild(1).GetChild(1).gameObject.SetActive(false);
                MagicalChestGenerator.Instance.EnableChestAtPosition(snake.Value[1] - 1);
                return snake.Value[1];
            }
        }
        return 0;
    }

    /// <summary>
    /// Reverse lookup: given a tail stair, returns the snake's head stair, or 0. A match also
    /// enables the chest at position - 1.
    /// </summary>
    public int CheckForSnakeTailPostion(int position)
    {
        foreach (var snake in SandLGenration.Instance.selectedPattern.snakData)
        {
            if (snake.Value[1] == position)
            {
                MagicalChestGenerator.Instance.EnableChestAtPosition(position - 1);
                return snake.Value[0];
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns a ladder's top (Value[1]) when position is its bottom, or 0. A match enables the
    /// chest at top - 1.
    /// </summary>
    public int CheckForLadderPostion(int position)
    {
        foreach (var ladder in SandLGenration.Instance.selectedPattern.laderData)
        {
            if (ladder.Value[0] == position)
            {
                MagicalChestGenerator.Instance.EnableChestAtPosition(ladder.Value[1] - 1);
                return ladder.Value[1];
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns a ladder's bottom when position is its top, or 0.
    /// </summary>
    public int CheckForLadderTailPostion(int position)
    {
        foreach (var ladder in SandLGenration.Instance.selectedPattern.laderData)
        {
            if (ladder.Value[1] == position)
            {
                MagicalChestGenerator.Instance.EnableChestAtPosition(position - 1);
                return ladder.Value[0];
            }
        }
        return 0;
    }

    /// <summary>
    /// All four lookups run before any result is chosen, so every lookup that matches triggers its
    /// chest side effect. The priority is ladder bottom, then ladder top, then snake head, then
    /// snake tail. For example, a stair that is both a ladder's top and a snake's head returns the
    /// ladder's bottom.
    /// </summary>
    public int CheckForSnakeAndLadderTailAndMouthPosition(int position)
    {
        int ladderNum = CheckForLadderPostion(position);
        int ladderTail = CheckForLadderTailPostion(position);
        int snakemouth = CheckForSnakePostion(position);
        int snakeTail = CheckForSnakeTailPostion(position);

        if (ladderNum > 0)
        {
            return ladderNum;
        }
        else if (ladderTail > 0)
        {
            return ladderTail;
        }
        else if (snakemouth > 0)
        {
            return snakemouth;
        }
        else if (snakeTail > 0)
        {
            return snakeTail;
        }
        else
        {
            return 0;
        }

    }

    /// <summary>
    /// After one second, hides children 1 and 3 on every gameplay stair. It then shows child 3
    /// again only on stairs that are a ladder's bottom.
    /// </summary>
    IEnumerator WaitAndEnableDisableStairs()
    {
        yield return new WaitForSeconds(1);
       
        for (int i = 1; i <= GlobalProperties.totalGameplayStair; i++)
        {
            Stairs[i].GetChild(1).gameObject.SetActive(false);
            Stairs[i].GetChild(3).gameObject.SetActive(false);
        }
        
        foreach (var ladder in SandLGenration.Instance.selectedPattern.laderData)
        {
            Stairs[ladder.Value[0]].GetChild(3).gameObject.SetActive(true);
        }
    }
}
