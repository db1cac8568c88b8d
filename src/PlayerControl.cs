/*
 * Drives one player piece on a stair board with snakes, ladders, chests and timed powers, and lets
 * other components react through static events. While enabled it listens to GameManager and
 * AnimationController broadcasts and acts only on those carrying its own playerId. MovePlayer
 * chooses between two coroutines. MovePlayerTowards walks the piece and then resolves snakes,
 * ladders and chests. MovePlayerTowardsMultiplayer snaps the piece, waits, and checks only for
 * chests. Power counters are set by the Activate/Set methods and counted down together by
 * DamagePowers once a move is resolved. Every path ends by raising the turn-over event, unless a
 * chest, snake or ladder handler takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : PlayerMovements
{
    //Event Region
    public delegate void ChangeCameraMode(CameraScenematic.CameraMode mode);
    /// <summary>
    /// Handlers receive the moving transform plus the start stair and the expected landing stair,
    /// which is current + roll forward or current - roll in reverse play.
    /// </summary>
    public delegate void ChangeCameraTarget(Transform thisTransform, int from, int to);
    public delegate void LadderAtPosition();
    public delegate void LadderAtPositionForBoardOnly();
    public delegate void SnakeAtPosition();
    public delegate void SnakeAtPositionForBoardOnly();
    public delegate void StairClimb(int playerId, int stairNumber);
    public delegate void TurnOver();

    /// <summary>
    /// These events are static and carry no player id, so every subscriber hears them for every
    /// PlayerControl instance.
    /// </summary>
    public static event SnakeAtPosition snakeAtThisPos;
    public static event LadderAtPosition ladderAtThisPos;
    public static event SnakeAtPositionForBoardOnly snakeAtThisPosForBoardOnly;
    public static event LadderAtPositionForBoardOnly ladderAtThisPosForBoardOnly;
    public static event TurnOver myTurnOver;
    public static event ChangeCameraTarget changeCameraTraget;
    public static event ChangeCameraMode changeCamera;
    public static event StairClimb stairClimb;

    /// <summary>
    /// Each Raise helper null-checks first, because invoking an event with no subscribers throws
    /// NullReferenceException.
    /// </summary>
    public static void RaiseSnakeAtPositionForBoardOnly()
    {
        if (snakeAtThisPosForBoardOnly != null)
        {
            snakeAtThisPosForBoardOnly();
        }
    }

    public static void RaiseLadderAtPositionForBoardOnly()
    {
        if (ladderAtThisPosForBoardOnly != null)
        {
            ladderAtThisPosForBoardOnly();
        }
    }

    public static void RaiseOnChangeCameraMode(CameraScenematic.CameraMode mode)
    {
        if (changeCamera != null)
        {
            changeCamera(mode);
        }
    }

    public static void RaiseOnStairClimb(int playerId, int stairNumber)
    {
        if (stairClimb != null)
        {
            stairClimb(playerId, stairNumber);
        }
    }
    // End Region

    //Reference Region
    public Transform wingReference, capReference, characterReference;
    //End Region

    internal string playerTag = "Player";

    /// <summary>
    /// Remaining-turn counters for each power, where 0 means inactive; the Use* and DamageShield
    /// methods count them down.
    /// </summary>
    internal int shieldCount, ladderMagnetCount, reverseSnakeCount, allSnakeCounter, allLadderCounter, helicopterCount, wingsPowerCount, crazzy6PowerTurns;
    /// <summary>
    /// Set by MovePlayer: true selects the walking coroutine, false selects the snap-and-wait
    /// coroutine.
    /// </summary>
    internal bool wannaPlayInTower;
    internal int crazy6DiceCount, twoDiceCounter;
    internal bool isWantToPlayCrazzy6;

    /// <summary>
    /// Holds the single shield visual spawned from Resources; it is replaced on reactivation and
    /// destroyed when shieldCount reaches 0.
    /// </summary>
    private GameObject shieldObject;

    public List<GameObject> clothesRef;

    #region Monobehaviour_Methods
    /// <summary>
    /// Caches the transform that ActiveShieldForTurns, SetCameraTarget and the camera events use,
    /// so those must not run before Start. The visual child is lifted 0.5 units once.
    /// </summary>
    void Start()
    {
        thisTransform = transform;
        thisCharacterController = GetComponent<CharacterController>();

        if (characterReference != null)
        {
            characterReference.position += new Vector3(0f, 0.5f, 0f);
        }
    }

    /// <summary>
    /// Subscriptions are broadcasts to all players; each handler filters by id. In board-only mode
    /// the piece never subscribes to move requests.
    /// </summary>
    void OnEnable()
    {
        GameManager.initializeWaypointToAllCharacter += this.InititalizeWayPoints;
        if (!GlobalProperties.isBoardOnly)
        {
            GameManager.movePlayerTowards += this.MovePlayer;
        }
        AnimationController.changeCharacterState += this.ChangeAnimState;
        AnimationController.throwPlayer += this.ThrowPlayer;
    }

    void OnDisable()
    {
        // Unsubscribing uses the same isBoardOnly condition as OnEnable so that each += has a
        // matching -=.
        GameManager.initializeWaypointToAllCharacter -= this.InititalizeWayPoints;

        if (!GlobalProperties.isBoardOnly)
        {
            GameManager.movePlayerTowards -= this.MovePlayer;
        }

        AnimationController.changeCharacterState -= this.ChangeAnimState;
        AnimationController.throwPlayer -= this.ThrowPlayer;

    }

    /// <summary>
    /// Each collider the piece enters is treated as a stair whose name is its number, so
    /// currentStairPosition updates while walking. int.Parse throws FormatException for a trigger
    /// whose name is not an integer.
    /// </summary>
    void OnTriggerEnter(Collider collideObj)
    {
        currentStairPosition = int.Parse(collideObj.name.ToString());
        PlayerControl.RaiseOnStairClimb(playerId, currentStairPosition);
    }

    #endregion

    #region Callback_Methods

    /// <summary>
    /// Broadcast callback: only the piece whose playerId matches the id acts on it.
    /// </summary>
    public void ThrowPlayer(int id, float t)
    {
        if (id == playerId)
        {
            ThrowPlayerOuttaDoor(t);
        }
    }

    public void ChangeAnimState(int id, PlayerAnimator.AnimatorState state)
    {
        if (id == playerId)
        {
            ChangeAnimatorState(state);
        }
    }
    public void InititalizeWaypoint(Transform stair)
    {
        InititalizeWayPoints(stair);
    }
    /// <summary>
    /// Entry point for a roll. Reverse play clamps the target to [0, total]; for example, current 5
    /// with move 8 gives 0. Forward play leaves the target unclamped.
    /// </summary>
    public void MovePlayer(int moveThresh, int playerId)
    {
        if (playerId == this.playerId)
        {
            int stairPos = currentStairPosition + moveThresh;
            if (GameManager.Instance.isReversePlay)
            {
                stairPos = Mathf.Clamp(currentStairPosition - moveThresh, 0, GlobalProperties.totalGameplayStair);
            }
            // Landing exactly on the last stair always uses the walking coroutine. The sum tested
            // here is the forward one even in reverse play; with total 100, current 96 and move 4,
            // it is true.
            if(currentStairPosition + moveThresh != GlobalProperties.totalGameplayStair)
            {
                wannaPlayInTower = PredictTargetStairThings(stairPos);
            }
            else
            {
                wannaPlayInTower = true;
            }
            if (wannaPlayInTower)
            {
                StartCoroutine(MovePlayerTowards(moveThresh));
            }
            else
            {
                StartCoroutine(MovePlayerTowardsMultiplayer(moveThresh));
            }
            // The turn is counted as soon as the coroutine starts, before the move ends, and also
            // for a zero or overshooting roll.
            DataManager.Instance.UpdateTotalTurnsDone(1);
        }
    }

    public static void RaiseTurnOver()
    {
        Debug.LogWarning("RAISE TURN OVER");
        if (myTurnOver != null) { myTurnOver(); }
    }

    /// <summary>
    /// True if the player appears in any chest power list (dice multiplier, play six, reverse play,
    /// turn skip, two turns) or has shield or reverse-snake turns left. Helicopter, wings, ladder
    /// magnet and all-snake/all-ladder counters are not consulted.
    /// </summary>
    public bool HasPower()
    {
        List<DiceValueMultiplier> allPlayers = GameManager.Instance.chestPowerDataTemplate.playersDiceValMultipliers;
        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (allPlayers[i].playerId == playerId)
            {
                return true;
            }
        }

        if (GameManager.Instance.chestPowerDataTemplate.playSixList.Contains(playerId))
        {
            return true;
        }

        if (GameManager.Instance.chestPowerDataTemplate.reversePlayList.Exists(i => i.playerId == playerId))
        {
            return true;
        }

        if (GameManager.Instance.chestPowerDataTemplate.turnSkeepList.Contains(playerId))
        {
            return true;
        }   

        if (GameManager.Instance.chestPowerDataTemplate.twoTurnPlayList.Contains(playerId))
        {
            return true;
        }

        if (shieldCount > 0)
        {
            return true;
        }
        
        if (reverseSnakeCount > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Indexes clothesRef by the saved cloth index; an out-of-range index throws
    /// ArgumentOutOfRangeException. Other entries are not touched.
    /// </summary>
    public void SetupCloth()
    {
        clothesRef[DataManager.Instance.currentCloth].SetActive(true);
    }

    public void SetNetworkCloth(int PlayerCloth)
    {
        clothesRef[PlayerCloth].SetActive(true);
    }
  
    /// <summary>
    /// Player 0 is registered as GameManager.currentPlayer, and playerTag is replaced by the given
    /// name.
    /// </summary>
    public void SetPlayerInfo(int id, string name)
    {
        playerId = id;
        playerTag = name;

        if (playerId == 0)
        {
            GameManager.Instance.currentPlayer = this;
        }
    }

    /// <summary>
    /// Each waypoint keeps one position per player, picked here by playerId.
    /// </summary>
    public Transform GetThisStairPos(int stair)
    {
        return wayPoints[stair].differentStairPosParent[playerId];
    }
    #region Power_Methods

    /// <summary>
    /// All-snakes and all-ladders exclude each other: setting one zeroes the other's counter and
    /// removes the other's UI entry. The default is 3 turns.
    /// </summary>
    public void SetAllSnake()
    {
        allSnakeCounter = 3;
        allLadderCounter = 0;

        MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllLadders);
    }
    public void SetAllSnakeForTurns(int noOfTurns)
    {
        allSnakeCounter = noOfTurns;
        allLadderCounter = 0;
        MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllLadders);
    }

    public void SetAllLadder()
    {
        allLadderCounter = 3;
        allSnakeCounter = 0;

        MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllSnakes);
    }

    public void SetAllLadderForTurn(int noOfTurn)
    {
        allLadderCounter = noOfTurn;
        allSnakeCounter = 0;
        MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllSnakes);
    }

    public void SetTwoDiceForTurn(int turn)
    {
        twoDiceCounter = turn;
    }

    /// <summary>
    /// Any existing shield visual is destroyed before a new one is spawned, so one is attached at a
    /// time. It is parented to the piece 0.9 units up, and the board's character card shows the
    /// shield.
    /// </summary>
    public void ActiveShieldForTurns(int noOfTurns)
    {
        shieldCount = noOfTurns;
        if (shieldObject != null)
        {
            Destroy(shieldObject);
        }
        shieldObject = Instantiate(Resources.Load("Shield", typeof(GameObject))) as GameObject;
        shieldObject.transform.SetParent(thisTransform);
        shieldObject.transform.localPosition = new Vector3(0f, 0.9f, 0f);
        BoardView.instace.players[playerId].GetComponent<UICharacterConfig>().ActivateShield();
    }

    public void ActivateCrazy6Power(int forTurns)
    {
        crazzy6PowerTurns = forTurns;
    }

    /// <summary>
    /// Clamping keeps the count at or above 0. At 1 the count goes to 0 and the UI entry is
    /// removed; above 1 the UI entry is refreshed with the new count. DamagePowers does not call
    /// this.
    /// </summary>
    public void UseCrazy6Power()
    {
        crazzy6PowerTurns = Mathf.Clamp(crazzy6PowerTurns - 1, 0, int.MaxValue);
        if (crazzy6PowerTurns > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, Crazy6.GetPowerDescOfPlayer(playerId, crazzy6PowerTurns), crazzy6PowerTurns, PowerType.Crazy6);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.Crazy6);
        }
    }

    public void ActivateHelicopter()
    {
        helicopterCount = 3;
    }

    public void ActivateHelicopterForTurns(int noOfTurns)
    {
        helicopterCount = noOfTurns;
    }

    public void UseHelicopter()
    {
        // The board-level helicopter is turned off on the last remaining turn, before the
        // decrement.
        if (helicopterCount == 1)
        {
            BoardView.instace.DeActivateHelicopter(playerId);
        }
        // The upper bound of 10 also caps larger counts; for example, 12 becomes min(11, 10) = 10
        // after one use.
        helicopterCount = Mathf.Clamp(helicopterCount - 1, 0, 10);
        if (helicopterCount > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, HelicopterPower.GetPowerDesc(helicopterCount), helicopterCount, PowerType.Helicopter);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.Helicopter);
        }
    }

    /// <summary>
    /// The parameterless version grants 2 turns; the overload below takes any count.
    /// </summary>
    public void ActivateWingsPower()
    {
        wingsPowerCount = 2;
    }

    public void UseTwoDice()
    {
        // The count is capped at 100 after each use. The UI shows the remaining turns or removes
        // the entry at 0.
        twoDiceCounter = Mathf.Clamp(twoDiceCounter - 1, 0, 100);
        if (twoDiceCounter > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, TwoDice.GetPowerDescForPlayer(playerId, twoDiceCounter), twoDiceCounter, PowerType.TwoDice);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.TwoDice);
        }
    }

    public void ActivateWingsPower(int noOfTurns)
    {
        wingsPowerCount = noOfTurns;
    }
    public void UseWingsPower()
    {
        // As with the helicopter, the board wings are turned off on the use that ends the power,
        // which is when the count is exactly 1 before the decrement.
        if (wingsPowerCount == 1)
        {
            BoardView.instace.DeActivateWings(playerId);
        }
        wingsPowerCount = Mathf.Clamp(wingsPowerCount - 1, 0, 10);
        if (wingsPowerCount > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, WingsPower.GetPowerDescOfPlayer(playerId, wingsPowerCount), wingsPowerCount, PowerType.WingsPower);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.WingsPower);
        }
    }


    public void ActivateLadderMagnet()
    {
        ladderMagnetCount = 3;
    }
    public void ActivateLadderMagnetForTurns(int noofTurns)
    {
        ladderMagnetCount = noofTurns;
    }

    public void UseLadderMagnet()
    {
        // A count above 10 is cut to 10 by this clamp, in the same way as the helicopter count.
        ladderMagnetCount = Mathf.Clamp(ladderMagnetCount - 1, 0, 10);
        if (ladderMagnetCount > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, LadderMagnet.GetPowerDescOfPlayer(ladderMagnetCount), ladderMagnetCount, PowerType.LadderMagnet);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.LadderMagnet);
        }
    }



    public void ActivateReverseSnake()
    {
        reverseSnakeCount = 3;
    }
    /// <summary>
    /// Unlike the other Use methods, this only decrements and never refreshes or removes a UI
    /// entry.
    /// </summary>
    public void UseOneReverseSnake()
    {
        reverseSnakeCount = Mathf.Clamp(reverseSnakeCount - 1, 0, 10);
    }

    /// <summary>
    /// DamagePowers calls this after every resolved move, so the shield loses a turn even when no
    /// snake was met. Once the count is 0, every later call runs the removal branch again.
    /// </summary>
    public void DamageShield()
    {
        shieldCount = Mathf.Clamp(shieldCount - 1, 0, 50);
        if (shieldCount > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, Shield.GetPowerDescOfPlayer(shieldCount), shieldCount, PowerType.Shield);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.Shield);
            Destroy(shieldObject);
            BoardView.instace.players[playerId].GetComponent<UICharacterConfig>().DeactivateShield();
        }
    }

    public void UseAllSnakePower()
    {
        allSnakeCounter = Mathf.Clamp(allSnakeCounter - 1, 0, 100);
        if (allSnakeCounter > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, AllSnakes.GetPowerDesc(allSnakeCounter), allSnakeCounter, PowerType.AllSnakes);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllSnakes);
        }
    }

    public void UseAllLadderPower()
    {
        allLadderCounter = Mathf.Clamp(allLadderCounter - 1, 0, 100);
        if (allLadderCounter > 0)
        {
            MainUIManager.instance.gamePlayMutliplayer.RefreshPowerOfType(playerId, AllLadder.GetPowerDesc(allLadderCounter), allLadderCounter, PowerType.AllLadders);
        }
        else
        {
            MainUIManager.instance.gamePlayMutliplayer.RemovePowerOfType(playerId, PowerType.AllLadders);
        }
    }

    #endregion
    /// <summary>
    /// Resolves the current stair. If no snake or ladder target was found, it tries a chest, and
    /// raises myTurnOver directly (without the log) when there is no chest.
    /// </summary>
    public void CheckForSnakeOrLadder()
    {

        CheckForSnakeOrLadder(currentStairPosition);
        if (snlTargetPosition == 0)
        {
            if (!CheckForMagicalChest(currentStairPosition))
            {
                if (myTurnOver != null)
                {
                    myTurnOver();
                }
            }
        }
    }

    /// <summary>
    /// Usable only while standing on a stair that CheckForSnakeTailPostion reports as positive and
    /// with reverse-snake turns left.
    /// </summary>
    public bool IsReverseSnakeUsable()
    {
        if (SandLGenration.Instance.CheckForSnakeTailPostion(currentStairPosition) > 0 && reverseSnakeCount > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works from currentStairPosition and leaves the snake or ladder destination in
    /// snlTargetPosition. A shield blocks the snake: it ends the turn and zeroes shieldCount
    /// outright. snlTargetPosition stays positive in that case, so MovePlayerTowards skips its
    /// chest check and does not raise turn-over a second time.
    /// </summary>
    internal void CheckForSnakeOrLadder(int targetStair)
    {
        snlTargetPosition = SandLGenration.Instance.CheckForSnakePostion(currentStairPosition);
        if (snlTargetPosition > 0)
        {
            if (shieldCount == 0)
            {
                oldTarget = currentStairPosition;
                climbController.IsFallen = false;
                if (snakeAtThisPos != null)
                {
                    snakeAtThisPos();
                }

                DataManager.Instance.UpdateTotalSnakesBitten(1);
                DataManager.Instance.UpdateTotalStairsCrossSnakes(Mathf.Abs(snlTargetPosition-currentStairPosition));
            }
            else
            {
                RaiseTurnOver();
                shieldCount = 0;
            }
        }
        else
        {
            snlTargetPosition = SandLGenration.Instance.CheckForLadderPostion(currentStairPosition);
            if (snlTargetPosition > 0)
            {
                // An entry in avoidNextLadderList skips one ladder: the entry is consumed and the
                // turn ends instead of climbing.
                if (!GameManager.Instance.chestPowerDataTemplate.avoidNextLadderList.Contains(playerId))
                {
                    oldTarget = currentStairPosition;
                    climbController.IsClimbing = false;
                    if (ladderAtThisPos != null)
                    {
                        ladderAtThisPos();
                    }

                    DataManager.Instance.UpdateTotalLaddersClimb(1);
                    DataManager.Instance.UpdateTotalStairClimbThroughLadder(Mathf.Abs(snlTargetPosition - currentStairPosition));
                }
                else
                {
                    GameManager.Instance.chestPowerDataTemplate.avoidNextLadderList.Remove(playerId);
                    RaiseTurnOver();
                }
            }
        }
        // Checked after the snake/ladder branch, so it can also fire after one of those outcomes.
        // It overwrites snlTargetPosition with the tail result and opens the chest in non-board
        // mode.
        if (IsReverseSnakeUsable())
        {
            snlTargetPosition = SandLGenration.Instance.CheckForSnakeTailPostion(currentStairPosition);
            ChestManager.Instance.chestOpenOnBoard = false;
            ChestManager.Instance.OpenChestWithReverseSnake();
        }
        // Every power counter ticks down once per resolution, whatever the outcome was.
        DamagePowers();
    }

    /// <summary>
    /// Same rules as CheckForSnakeOrLadder, but snake and ladder hits go through the board-only
    /// events.
    /// </summary>
    internal void CheckForSnakeOrLadderForBoardOnly(int targetStair)
    {
        snlTargetPosition = SandLGenration.Instance.CheckForSnakePostion(currentStairPosition);
        if (snlTargetPosition > 0)
        {
            if (shieldCount == 0)
            {
                oldTarget = currentStairPosition;
                climbController.IsFallen = false;
                PlayerControl.RaiseSnakeAtPositionForBoardOnly();

                DataManager.Instance.UpdateTotalSnakesBitten(1);
                DataManager.Instance.UpdateTotalStairsCrossSnakes(Mathf.Abs(snlTargetPosition - currentStairPosition));
                Debug.LogWarning("When Snake Come.....");
            }
            else
            {
                RaiseTurnOver();
                shieldCount = 0;
            }
        }
        else
        {
            snlTargetPosition = SandLGenration.Instance.CheckForLadderPostion(currentStairPosition);
            if (snlTargetPosition > 0)
            {
                if (!GameManager.Instance.chestPowerDataTemplate.avoidNextLadderList.Contains(playerId))
                {
                    oldTarget = currentStairPosition;
                    climbController.IsClimbing = false;

                    PlayerControl.RaiseLadderAtPositionForBoardOnly();

                    DataManager.Instance.UpdateTotalLaddersClimb(1);
                    DataManager.Instance.UpdateTotalStairClimbThroughLadder(Mathf.Abs(snlTargetPosition - currentStairPosition));
                    Debug.LogWarning("When Ladder Come....");
                }
                else
                {
                    GameManager.Instance.chestPowerDataTemplate.avoidNextLadderList.Remove(playerId);
                    RaiseTurnOver();
                }
            }
        }
        if (IsReverseSnakeUsable())
        {
            snlTargetPosition = SandLGenration.Instance.CheckForSnakeTailPostion(currentStairPosition);
            ChestManager.Instance.chestOpenOnBoard = false;
            ChestManager.Instance.OpenChestWithReverseSnake();
        }
        DamagePowers();
    }

    /// <summary>
    /// Coins are checked first every time. It returns true when a ladder magnet applies, a chest is
    /// opened, or a reverse-snake chest opens; callers raise turn-over only on false. A skipped
    /// chest consumes its avoidNextChestList entry and returns false.
    /// </summary>
    public bool CheckForMagicalChest(int targetStair, bool isOpenFromBoard = false)
    {
        CoinsManager.instance.CheckForCoins(targetStair, playerId);
        if (BoardView.instace.CheckForLadderMagnet(targetStair))
        {
            return true;
        }
        if (MagicalChestGenerator.Instance.IsMagicalChestAtPosition(targetStair))
        {
            if (!GameManager.Instance.chestPowerDataTemplate.avoidNextChestList.Contains(playerId))
            {
                if (isOpenFromBoard)
                {
                    ChestManager.Instance.OpenChestOnBoard(targetStair, false);
                }
                else
                {
                    ChestManager.Instance.OpenChest(targetStair);
                }
                return true;
            }
            else
            {
                GameManager.Instance.chestPowerDataTemplate.avoidNextChestList.Remove(playerId);
            }
        }
        else if (SandLGenration.Instance.CheckForSnakeTailPostion(targetStair) > 0 && reverseSnakeCount > 0)
        {
            ChestManager.Instance.chestOpenOnBoard = true;
            ChestManager.Instance.OpenChestWithReverseSnake();
            return true;
        }

        return false;
    }

    private void SetCameraTarget()
    {
        CameraScenematic.instance.targetBoy = thisTransform;
    }

    /// <summary>
    /// The result chooses the coroutine in MovePlayer, where true means walk. Single-player tower
    /// mode always walks. An active helicopter or wings forces the snap path. Otherwise the piece
    /// walks only when the target stair holds a snake or ladder.
    /// </summary>
    public bool PredictTargetStairThings(int target)
    {
        if (GlobalProperties.isTowerMode && !GlobalProperties.isMultiplayer && !GlobalProperties.isFakeMultiplayer)
        {
            return true;
        }
        if (helicopterCount > 0)
        {
            return false;
        }

        if (wingsPowerCount > 0)
        {
            return false;
        }

        if (SandLGenration.Instance.CheckForSnakePostion(target) > 0)
        {
            return true;
        }
        if (SandLGenration.Instance.CheckForLadderPostion(target) > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called once per resolved move; the crazy-6 counter is not part of this set.
    /// </summary>
    public void DamagePowers()
    {
        DamageShield();
        UseOneReverseSnake();
        UseAllLadderPower();
        UseAllSnakePower();
        UseLadderMagnet();
        UseHelicopter();
        UseWingsPower();
        UseTwoDice();
    }

    /// <summary>
    /// Walks the piece stair by stair and then resolves the landing. Here DamagePowers runs only
    /// inside CheckForSnakeOrLadder, so a zero or overshooting move does not tick the powers.
    /// </summary>
    private IEnumerator MovePlayerTowards(int stairsToClimb)
    {

        bool isMoveZeroStairs = false;

        if (stairsToClimb == 0)
        {
            isMoveZeroStairs = true;
        }

        if (GlobalProperties.isMultiplayer)
        {
            // Multiplayer forces speed index 1 for the walk by setting Time.timeScale from
            // gameSpeeds.
            GameManager.Instance.currentGameSpeedIndex = 1;
            Time.timeScale = GameManager.Instance.gameSpeeds[1];
        }
        if (changeCameraTraget != null)
        {
            if (GameManager.Instance.isReversePlay == false)
            {
                changeCameraTraget(thisTransform, currentStairPosition, currentStairPosition + stairsToClimb);
            }
            else
            {
                changeCameraTraget(thisTransform, currentStairPosition, currentStairPosition - stairsToClimb);
            }
        }
        CameraScenematic.instance.thisCamera.fieldOfView = 60f;
        if (GameManager.Instance.isReversePlay == false)
        {
            // The clamp keeps the waypoint index in [1, total-1]; for example, current 98 with
            // total 100 gives min(101, 99) = 99.
            AnimationController.instance.SetStairSparkPositions(wayPoints[Mathf.Clamp(currentStairPosition + 3, 1, GlobalProperties.totalGameplayStair - 1)].signageBoard.position);
        }
        else
        {
            AnimationController.instance.SetStairSparkPositions(wayPoints[Mathf.Clamp(currentStairPosition - 3, 1, GlobalProperties.totalGameplayStair - 1)].signageBoard.position);
        }
        if (changeCamera != null)
        {
            changeCamera(CameraScenematic.CameraMode.walkCycle);
        }
        if (GameManager.Instance.isReversePlay == false)
        {
            // The landing must lie in [1, total]. With total 100, current 97 and a roll of 5, the
            // sum 102 fails, so the piece stays put and the turn simply ends.
            if (currentStairPosition + stairsToClimb <= GlobalProperties.totalGameplayStair && currentStairPosition + stairsToClimb > 0)
            {
                yield return StartCoroutine(PerformForwardPlayerMovement(currentStairPosition + stairsToClimb));
            }
            else
            {
                isMoveZeroStairs = true;
            }
        }
        else
        {
            if (currentStairPosition - stairsToClimb >= 1 && currentStairPosition + stairsToClimb > 0)
            {
                yield return StartCoroutine(MovePlayerReverse(currentStairPosition - stairsToClimb));
            }
            else
            {
                isMoveZeroStairs = true;
            }
        }

        // Reverse play lasts for one move only and is cleared after it.
        if (GameManager.Instance.isReversePlay)
        {
            GameManager.Instance.isReversePlay = false;
        }
        yield return new WaitForSeconds(0.5f);

        // A move that did not happen skips snake/ladder resolution and clears snlTargetPosition,
        // so stale values cannot block the chest step.
        if (!isMoveZeroStairs)
        {
            DataManager.Instance.UpdateTotalStairsWalkViaWalk(stairsToClimb);           
            CheckForSnakeOrLadder(currentStairPosition);
        }
        else
        {
            snlTargetPosition = 0;
        }
        // The chest is tried only when no snake or ladder target is pending; the snake and ladder
        // handlers take over otherwise.
        if (isMoveZeroStairs)
        {
            RaiseTurnOver();
        }
        else if (snlTargetPosition == 0)
        {
            if (!CheckForMagicalChest(currentStairPosition))
            {
                RaiseTurnOver();
            }
        }
    }
    /// <summary>
    /// Snaps the piece to the landing stair and waits stairsToClimb * eachStairClimbTime, so the
    /// move takes as long as walking. It never checks for snakes or ladders, and DamagePowers runs
    /// on every exit path.
    /// </summary>
    private IEnumerator MovePlayerTowardsMultiplayer(int stairsToClimb)
    {

        bool isMoveZeroStairs = false;

        if (stairsToClimb == 0)
        {
            isMoveZeroStairs = true;
        }

        if (changeCameraTraget != null)
        {
            if (GameManager.Instance.isReversePlay == false)
            {
                changeCameraTraget(thisTransform, currentStairPosition, currentStairPosition + stairsToClimb);
            }
            else
            {
                changeCameraTraget(thisTransform, currentStairPosition, currentStairPosition - stairsToClimb);
            }
        }
        if (GameManager.Instance.isReversePlay == false)
        {
            AnimationController.instance.SetStairSparkPositions(wayPoints[Mathf.Clamp(currentStairPosition + 3, 1,GlobalProperties.totalGameplayStair-1)].signageBoard.position);
        }
        else
        {
            AnimationController.instance.SetStairSparkPositions(wayPoints[Mathf.Clamp(currentStairPosition - 3, 1,GlobalProperties.totalGameplayStair-1)].signageBoard.position);
        }

        if (GameManager.Instance.isReversePlay == false)
        {
            if (currentStairPosition + stairsToClimb <= GlobalProperties.totalGameplayStair && currentStairPosition + stairsToClimb > 0)
            {
                // Moves the piece directly to the target stair through the base SetPosition,
                // passing 0.5.
                SetPosition(currentStairPosition + stairsToClimb, 0.5f);
                yield return new WaitForSeconds(stairsToClimb * BoardView.eachStairClimbTime);
            }
            else
            {
                isMoveZeroStairs = true;
            }
        }
        else
        {
            if (currentStairPosition - stairsToClimb >= 1 && currentStairPosition + stairsToClimb > 0)
            {
                SetPosition(currentStairPosition - stairsToClimb, 0.5f);
                yield return new WaitForSeconds(stairsToClimb * BoardView.eachStairClimbTime);
            }
            else
            {
                isMoveZeroStairs = true;
            }
        }

        if (GameManager.Instance.isReversePlay)
        {
            GameManager.Instance.isReversePlay = false;
        }

        yield return new WaitForSeconds(0.5f);

        if (GlobalProperties.isMultiplayer)
        {
            // The achievement is credited only when the turn belongs to the local multiplayer id.
            if (GameManager.Instance.turnCounter == MultiPlayerManager.Instance.myID)
            {
                com.AchievementSystem.AchievementManager.Instance.SetPropertyValue("ClimbStairs", (float)stairsToClimb);
            }
        }
        if (isMoveZeroStairs == false)
        {
            DataManager.Instance.UpdateTotalStairsWalkViaWalk(stairsToClimb);
           
        }

        // A zero move, or an active helicopter or wings, ends the turn without a chest check.
        // Otherwise the chest is opened in board mode, and the turn ends only if nothing was
        // found.
        if (isMoveZeroStairs || helicopterCount > 0 || wingsPowerCount > 0)
        {
            DamagePowers();
            if (myTurnOver != null)
            {
                myTurnOver();
            }
        }
        else if(!CheckForMagicalChest(currentStairPosition, true))
        {
            DamagePowers();
            if (myTurnOver != null)
            {
                myTurnOver();
            }
        }
        else
        {
            DamagePowers();
        }
    }
    #endregion
}
