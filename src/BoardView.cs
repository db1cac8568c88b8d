/*
 * Draws the snakes-and-ladders board and moves player models across it. Stair n (counting from 1)
 * sits at wayPoints[n-1], and stair 0 is startPos. GameManager and PlayerControl raise static
 * events that start walk coroutines here. Each walk ends in CheckForElementsOnStep, which can
 * start another ladder, snake, magnet or chest move, or end the turn. Shared state such as
 * afterLadderWalkStairs, GameManager.isReversePlay and testCoroutine links these chained
 * coroutines, so each value must be set before the coroutine that reads it runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BoardView : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last BoardView that woke; MoveTo calls back through it.
    /// </summary>
    public static BoardView instace;
    public PositionObserver myTurnObject;
    public Transform startPos;
    public Transform character;
    /// <summary>
    /// Index n-1 holds the board stair numbered n, so every stair number is reduced by one before
    /// lookup.
    /// </summary>
    public List<Transform> wayPoints;
    public Transform snakeAndLadderPlacements;
    public GameObject snakeObject;
    public GameObject ladderObject;
    public GameObject snakesAndLaddersMarkerPrefab;
    public GameObject chestPrefab;
    public Color chestMarkerColor;
    /// <summary>
    /// Offset of each chest under its waypoint; PlaceChest applies it as a local position.
    /// </summary>
    public Vector3 chestPlacementLocalPosition = new Vector3(-0.38f, 0.12f, 0.458f);
    public AnimationCurve jumpCurve;
    public AnimationCurve jumpPositionCurve;
    public UIChestViewer uiChest;
    /// <summary>
    /// Per-player markers shown in place of a hidden model when players share a stair; indexed like
    /// the players list.
    /// </summary>
    public List<Transform> playersIndications;
    /// <summary>
    /// World offset added to each player's indicator so indicators on the same stair don't overlap.
    /// </summary>
    public List<Vector3> playerIndicatorDisplace;
    public Transform currentPlayerIndication;
    public MB3_TextureBaker chestBaker;
    /// <summary>
    /// Seconds per stair in ClimbParticularStair and the stop-blend timing; static, so every board
    /// shares it.
    /// </summary>
    public static float eachStairClimbTime = 0.25f;

    /// <summary>
    /// Read live from GameManager on each access, so it follows whoever is the current player at
    /// that moment.
    /// </summary>
    public int CurrentStairsPos {
        get { return GameManager.Instance.currentPlayer.currentStairPosition; }
    }

    /// <summary>
    /// Forwards to GameManager's template, so the avoid and reverse lists changed here are the ones
    /// the rest of the game sees.
    /// </summary>
    public ChestPowersDataTemplate powerDataTemplate {
        get{ return GameManager.Instance.chestPowerDataTemplate; }
        set{ GameManager.Instance.chestPowerDataTemplate = value; }
    }

    public BoardAnimationController boardAnimationController;

    /// <summary>
    /// Fixed pool of six markers made in Awake and reused by OnPlayerTurnOver.
    /// </summary>
    List<SNLMarkers> generatedMarkers;

    /// <summary>
    /// Handle of the walk started by MoveManualFromToStairWise, kept so a later manual move or a
    /// snake or ladder event can stop it; CheckForElementsOnStep sets it back to null.
    /// </summary>
    public IEnumerator testCoroutine;

    /// <summary>
    /// When true, the end of CheckForElementsOnStep arms the dice again instead of raising the
    /// turn-over event.
    /// </summary>
    internal bool wannaThrowDiceAfterExecution;
    /// <summary>
    /// Extra stairs to walk after the next MoveTo slide: positive goes forward, negative goes
    /// backward. MoveTo sets it back to zero once used.
    /// </summary>
    internal int afterLadderWalkStairs;

    /// <summary>
    /// The players list is created here, so InstantiatePlayers must run after Awake.
    /// </summary>
    void Awake()
    {
        testCoroutine = null;
        Debug.LogWarning("TEST CORUTINE ASSIGNED2222 ************************************");
        instace = this;
        players = new List<GameObject>();
        GenerateInitialMarkers();
    }

    void Start()
    {
        // LookPosition(0) has no effect until players exist, because of its Count guard.
        character.position = startPos.position;
        LookPosition(0);

        // Assumes playersIndications has at least as many entries as GameManager.Players.
        for(int i = 0; i < GameManager.Instance.Players.Count; i++){
            playersIndications[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The handlers hooked here must be removed in OnDisable; otherwise the static events keep
    /// calling a disabled or destroyed view.
    /// </summary>
    void OnEnable()
    {
        SlimGirlAnimation.instance.DeacticeCloudEffect();
        GameManager.configureBoard += PlayerControl_Turn;
        GameManager.movePlayerTowards += GameManager_movePlayerTowards;
        PlayerControl.snakeAtThisPosForBoardOnly += PlayerControl_snakeAtThisPosForBoardOnly;
        PlayerControl.ladderAtThisPosForBoardOnly += PlayerControl_ladderAtThisPosForBoardOnly;
    }

    void OnDisable()
    {
        SlimGirlAnimation.instance.ActiveCloudEffect();
        GameManager.configureBoard -= PlayerControl_Turn;
        GameManager.movePlayerTowards -= GameManager_movePlayerTowards;
        PlayerControl.snakeAtThisPosForBoardOnly -= PlayerControl_snakeAtThisPosForBoardOnly;
        PlayerControl.ladderAtThisPosForBoardOnly -= PlayerControl_ladderAtThisPosForBoardOnly;
    }

    /// <summary>
    /// Stops the stored manual walk when a snake is reached.
    /// </summary>
    void PlayerControl_snakeAtThisPosForBoardOnly()
    {
        if(testCoroutine != null) StopCoroutine(testCoroutine);
    }

    void PlayerControl_ladderAtThisPosForBoardOnly()
    {
        if(testCoroutine != null) { Debug.LogWarning(testCoroutine); StopCoroutine(testCoroutine); }
    }

    /// <summary>
    /// A player on stair 0 stands at startPos facing stair 1. Any other player stands on its own
    /// waypoint and faces the next one, except on the last stair, where no next waypoint exists.
    /// Pitch and roll are cleared so models stay upright.
    /// </summary>
    void SetAllPlayerPositionAndRotation()
    {         
        for(int i = 0; i < GameManager.Instance.Players.Count; i++)
        {
            PlayerControl player = GameManager.Instance.Players[i].GetComponent<PlayerControl>();
            if(player.currentStairPosition == 0)
            {
                players[i].transform.position = startPos.position;
                players[i].transform.LookAt(wayPoints[player.currentStairPosition].position);
                players[i].transform.localEulerAngles = new Vector3(0, players[i].transform.localEulerAngles.y, 0);
            }
            else
            {
                players[i].transform.position = wayPoints[player.currentStairPosition - 1].position;

                if(player.currentStairPosition < GlobalProperties.totalGameplayStair) 
                {
                    players[i].transform.LookAt(wayPoints[player.currentStairPosition].position);
                    players[i].transform.localEulerAngles = new Vector3(0, players[i].transform.localEulerAngles.y, 0);
                }
            }
        }
        // Moves the turn marker onto the current model and shows it again after the walk handler
        // hid it.
        myTurnObject.SetTarget(players[GameManager.Instance.turnCounter].transform);
        myTurnObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each player is checked against the players before it. An earlier player on the same stair is
    /// hidden and shown by its indicator, while an earlier player that is still visible has its
    /// indicator turned off. Then the current-turn model is forced visible, and any other player on
    /// its stair is swapped for an indicator. For example, with players 0 and 1 both on stair 12
    /// and the turn on 0, player 1 ends up hidden with its indicator shown.
    /// </summary>
    void CheckForPlayerViewOnDiceBoard()
    {
        List<int> allPlayerPositions = new List<int>();

        for(int i = 0; i < GameManager.Instance.Players.Count; i++)
        {
            PlayerControl player = GameManager.Instance.Players[i].GetComponent<PlayerControl>();

            for(int j = 0; j < allPlayerPositions.Count; j++)
            {
                if(allPlayerPositions[j] == player.currentStairPosition)
                {
                    players[j].SetActive(false);
                    playersIndications[j].gameObject.SetActive(true);
                }
                else if(players[j].activeSelf)
                {
                    playersIndications[j].gameObject.SetActive(false);
                }
            }

            players[i].SetActive(true);
            allPlayerPositions.Add(player.currentStairPosition);
        }
        players[GameManager.Instance.turnCounter].SetActive(true);

        PlayerControl currentPlayer = GameManager.Instance.Players[GameManager.Instance.turnCounter].GetComponent<PlayerControl>();
        // This lookup uses the current player's playerId, while the lists elsewhere use the
        // turnCounter or loop index.
        playersIndications[currentPlayer.playerId].gameObject.SetActive(false);

        // In case of other players standing on hit player indication.
        for(int i = 0; i < allPlayerPositions.Count; i++)
        {
            if(i != GameManager.Instance.turnCounter && allPlayerPositions[i] == currentPlayer.currentStairPosition)
            {
                players[i].SetActive(false);
                playersIndications[i].gameObject.SetActive(true);
            }
        }
        SetAllPlayerPositionAndRotation();
    }

    #region Player Configure Evernts
    /// <summary>
    /// The event passes (steps, playerId), but the coroutine takes (playerId, steps). The turn
    /// marker is hidden while the model walks.
    /// </summary>
    void GameManager_movePlayerTowards(int movementThresh, int playerId)
    {
        StartCoroutine(MovePlayerTowards(playerId, movementThresh));
        myTurnObject.gameObject.SetActive(false);
    }

    void SetPlayerWithDelay()
    {
        PlayerControl_Turn(GameManager.Instance.Players[GameManager.Instance.turnCounter].GetComponent<PlayerControl>());
    }

    /// <summary>
    /// wayPos is a waypoint index, not a stair number; any negative value places the model at
    /// startPos. PlayerControl_Turn passes stair-1, so stair 0 maps here.
    /// </summary>
    public void SetMyPosition(int wayPos)
    {   
        if(startPos == null) return;

        if(wayPos < 0) {
            players[GameManager.Instance.turnCounter].transform.position = startPos.position;
            LookPosition(0);
            return;
        }

        players[GameManager.Instance.turnCounter].transform.position = wayPoints[wayPos].position;   

        LookPosition(wayPos);
    }

    /// <summary>
    /// Returns the waypoint positions for stairs from through to, both inclusive. For example,
    /// from=3 and to=5 gives an array of length 3 filled from wayPoints[2..4]. The code expects
    /// from to be no more than to.
    /// </summary>
    public Vector3[] GetWaypoints(int from, int to)
    {
        Vector3[] returnableArr = new Vector3[Mathf.Abs(to - from + 1)];

        for(int i=from - 1; i < to; i++)
        {
            returnableArr[i - from + 1] = wayPoints[i].position;
        }
        return returnableArr;
    }

    /// <summary>
    /// Checks run in priority order: ladder, snake (only with no shield), ladder magnet, chest,
    /// reverse-snake chest. Only the first match acts. ignore skips the ladder, snake and chest
    /// checks, but not the magnet or reverse-snake checks. Coins are collected on every call before
    /// any of these checks.
    /// </summary>
    public void CheckForElementsOnStep(int step, bool ignore = false, bool isTurnOver = false)
    {        
        testCoroutine = null;
        int ladderStartPos = SandLGenration.Instance.CheckForLadderPostion(step);
        int snakeEndPos = SandLGenration.Instance.CheckForSnakePostion(step);
        int snakeStartPos = SandLGenration.Instance.CheckForSnakeTailPostion(step);


        CoinsManager.instance.CheckForCoins(step, GameManager.Instance.currentPlayer.playerId);

        // A player listed in avoidNextLadderList passes over this ladder. That entry is cleared
        // only in the final else, that is, on a step with no other event.
        if(ladderStartPos > 0 && !ignore && !powerDataTemplate.avoidNextLadderList.Contains(GameManager.Instance.currentPlayer.playerId))
        {
            StartCoroutine(MoveTo(step, ladderStartPos, 1.5f));
            DataManager.Instance.UpdateTotalLaddersClimb(1);
            DataManager.Instance.UpdateTotalStairClimbThroughLadder(Mathf.Abs(ladderStartPos-step));
        }
        else if(snakeEndPos > 0 && !ignore && GameManager.Instance.currentPlayer.shieldCount == 0)
        {
            StartCoroutine(MoveTo(step, snakeEndPos, 1.5f));
            DataManager.Instance.UpdateTotalSnakesBitten(1);
            DataManager.Instance.UpdateTotalStairsCrossSnakes(Mathf.Abs(snakeEndPos - step));
        }
        else if(CheckForLadderMagnet(step))
        {
            // no implementation required yet
        }
        else if(MagicalChestGenerator.Instance.IsMagicalChestAtPosition(step) && !ignore && !powerDataTemplate.avoidNextChestList.Contains(GameManager.Instance.currentPlayer.playerId))
        {
            ChestManager.Instance.OpenChestOnBoard();
        }
        else if(snakeStartPos > 0 && GameManager.Instance.currentPlayer.reverseSnakeCount > 0)
        {
            ChestManager.Instance.chestOpenOnBoard = true;
            ChestManager.Instance.OpenChestWithReverseSnake();
        }
        else
        {
            // The one-time ladder and chest avoidances are used up here, on the first plain step.
            if(powerDataTemplate.avoidNextLadderList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                powerDataTemplate.avoidNextLadderList.Remove(GameManager.Instance.currentPlayer.playerId);
            }
            if(powerDataTemplate.avoidNextChestList.Contains(GameManager.Instance.currentPlayer.playerId))
            {
                powerDataTemplate.avoidNextChestList.Remove(GameManager.Instance.currentPlayer.playerId);
            }
            OnPlayerTurnOver();
            // Ends the turn only when isTurnOver is set and neither extra-throw flag is on. Either
            // flag re-arms the dice instead. With isTurnOver false and no flag, nothing further
            // happens here.
            if(isTurnOver && !wannaThrowDiceAfterExecution && !GameManager.Instance.currentPlayer.isWantToPlayCrazzy6)
            {
                PlayerControl.RaiseTurnOver();
            }
            else if(wannaThrowDiceAfterExecution || GameManager.Instance.currentPlayer.isWantToPlayCrazzy6)
            {
                DiceSwipeControl.Instance.SetDiceForThrow();
            }
        }
    }

    /// <summary>
    /// Only acts when the player holds a ladder-magnet charge. A ladder one stair ahead wins over
    /// one behind. A backward pull sets isReversePlay so the walk runs downward. Returning true
    /// stops CheckForElementsOnStep from trying later branches; the walk then calls it again on the
    /// ladder stair, which takes the ladder.
    /// </summary>
    public bool CheckForLadderMagnet(int targetStair)
    {
        if(GameManager.Instance.currentPlayer.ladderMagnetCount > 0)
        {
            if(SandLGenration.Instance.CheckForLadderPostion(targetStair + 1) > 0)
            {
                StartCoroutine(MoveFromToStairWise(targetStair, targetStair + 1));
                return true;
            }
            else if(SandLGenration.Instance.CheckForLadderPostion(targetStair - 1) > 0)
            {
                GameManager.Instance.isReversePlay = true;
                StartCoroutine(MoveFromToStairWise(targetStair, targetStair - 1));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the first ladder base above the current stair, stopping before the last stair, and
    /// walks there. Stair 0 cannot be a result, so start==0 means none was found. numberAfterStair
    /// is stored so the ladder's MoveTo walks that many more stairs. For example: on stair 10 with
    /// a ladder at 14 and a value of 3, the player walks to 14, climbs, then walks 3 more.
    /// </summary>
    public bool ClimbNextStair(int numberAfterStair)
    {
        int start = 0;

        for(int i = GameManager.Instance.currentPlayer.currentStairPosition + 1; i < GlobalProperties.totalGameplayStair; i++)
        {
            if(SandLGenration.Instance.CheckForLadderPostion(i) > 0)
            {
                start = i;
                break;
            }
        }

        if(start != 0){
            afterLadderWalkStairs = numberAfterStair;
            StartCoroutine(MoveFromToStairWise(GameManager.Instance.currentPlayer.currentStairPosition, start));
            return true;
        }
        return false;
    }

    public void MoveFromToStair(int fromPos, int toStiar)
    {        
        StartCoroutine(MoveTo(fromPos, toStiar, 0.6f));
    }

    /// <summary>
    /// The slide to toStiar is followed by upgradeValue more stairs, backward when the value is
    /// negative, through MoveTo's afterLadderWalkStairs handling.
    /// </summary>
    public void ExchangeRaw(int fromPos, int toStiar, int upgradeValue)
    {        
        afterLadderWalkStairs = upgradeValue;
        StartCoroutine(MoveTo(fromPos, toStiar, 0.6f));
    }

    /// <summary>
    /// Stops the previous manual walk before starting a new one, so two walks never drive the same
    /// model through this handle.
    /// </summary>
    public void MoveManualFromToStairWise(int fromPos, int toStiar)
    {
        try{
            if(testCoroutine != null){
                StopCoroutine(testCoroutine);
            }
        
            testCoroutine = MoveFromToStairWise(fromPos, toStiar);
            StartCoroutine(testCoroutine);

        }catch(Exception ex){
            Debug.LogError("Exceoption : " + ex);
        }
    }

    public void ActivateHelicopter(int playerId)
    {
        players[playerId].GetComponent<UICharacterConfig>().StartHelicopter();
    }

    public void DeActivateHelicopter(int playerId)
    {
        players[playerId].GetComponent<UICharacterConfig>().StopHelicopter();
    }

    public void ActivateWings(int playerId)
    {
        players[playerId].GetComponent<UICharacterConfig>().StartWings();
    }
    
    public void DeActivateWings(int playerId)
    {
        players[playerId].GetComponent<UICharacterConfig>().StopWings();    
    }
    #endregion

    #region Player Instantitainetion

    /// <summary>
    /// The model is parented under character first, so its scale and rotation are set relative to
    /// character. SetParent then moves it up to character.parent. Layers are set on every child so
    /// cameras and raycasts that filter by layer see the whole model. The list is indexed by
    /// turnCounter, playerId and the GameManager.Players index, so models are expected to be added
    /// in player order.
    /// </summary>
    public void InstantiatePlayers(int index, int id)
    {
        GameObject obj = Instantiate(PlayerManager.instance.characterTypes[index]) as GameObject;
        obj.transform.SetParent(character);
        obj.transform.localScale = Vector3.one * 1.7f;
        obj.transform.localEulerAngles = Vector3.zero;
        
        obj.layer = LayerMask.NameToLayer("Player");
        Transform[] allChildren = obj.transform.GetComponentsInChildren<Transform>();
        foreach (Transform child in allChildren)
        {
            child.gameObject.layer = LayerMask.NameToLayer("Player");
        }

        obj.transform.SetParent(character.parent);
        if(obj.GetComponent<SlimGirlAnimation>() != null)
        {
            obj.GetComponent<SlimGirlAnimation>().cloudObject.SetActive(false);
        }

        // Here Players are not created from Multiplayer manager. So Instantiating players name will be Player Name from editor.
		if(!GlobalProperties.isMultiplayer) {

            // In multiplayer only the local player's model is renamed; other models keep the name
            // they had.
            obj.GetComponent<UICharacterConfig>().SetPlayerName(GameManager.Instance.Players[id].GetComponent<PlayerControl>().name);
        } 
        //Players are Created from Multiplayer manager. Here player name is Photon attached Player name.
        else if (id == MultiPlayerManager.Instance.myID)
        {
            obj.GetComponent<UICharacterConfig>().SetPlayerName("You");
        }
        players.Add(obj);
    }
    #endregion

    public List<GameObject> players;

    /// <summary>
    /// Faces the current-turn model toward the given waypoint index, keeping only yaw. Indices at
    /// or past the stair count are ignored.
    /// </summary>
    void LookPosition(int wayPosition)
    {        
        if(players.Count > 0 && wayPosition < GlobalProperties.totalGameplayStair)
        {
            players[GameManager.Instance.turnCounter].transform.LookAt(wayPoints[wayPosition].position);
            players[GameManager.Instance.turnCounter].transform.localEulerAngles = new Vector3(0, players[GameManager.Instance.turnCounter].transform.localEulerAngles.y, 0);
        }        
    }

    void SetupPlayersTags()
    {
        if(!GameManager.Instance.isWalking
           && GameManager.Instance.gameState == GameStatus.DiceMode 
           && GameManager.Instance.Players.Count > 0)
        {
            List<Vector3> worldToScreenPositions = new List<Vector3>();
            List<int> playerPositions = new List<int>();

            for(int i = 0; i < GameManager.Instance.Players.Count; i++)
            {
                if(GameManager.Instance.Players[i])
                {
                    PlayerControl player = GameManager.Instance.Players[i].GetComponent<PlayerControl>();
                    playerPositions.Add(player.currentStairPosition);

                    float heighterPositionY = 2.5f;
                    float lowerPositionZ = 0;

                    int lastMinNum = 0;
                    for(int j = 0; j < playerPositions.Count; j++)
                    {
                        if(playerPositions[j] - lastMinNum <= 2)
                        {
                            heighterPositionY += 0.5f;
                            lowerPositionZ -= 0.5f;
                        }
                        lastMinNum = playerPositions[j];
                    }

                    Vector3 screenPointPlus = DiceSwipeControl.Instance.dicePlayCam.WorldToScreenPoint(wayPoints[player.currentStairPosition].position + (Vector3.up * heighterPositionY) + Vector3.forward * lowerPositionZ);
                    screenPointPlus.z=0f;
                    worldToScreenPositions.Add(screenPointPlus);
                }
            }
        }
    }

    #region Dice Board Placements

    public void PlaceChest()
    {
        // chestPlaces holds stair numbers, so each chest is parented under waypoint
        // chestPlaces[i]-1. Its child named "Chest" is queued for baking.
        for(int i = 0 ; i < MagicalChestGenerator.Instance.chestPlaces.Length ; i++)
        {
            GameObject Chest= (GameObject)Instantiate(chestPrefab);
            Chest.transform.SetParent(wayPoints[MagicalChestGenerator.Instance.chestPlaces[i]-1]);
            Chest.transform.localPosition = chestPlacementLocalPosition;
            Chest.transform.localScale = Vector3.one * 0.3f;
            chestBaker.objsToMesh.Add(Chest.transform.FindChild("Chest").gameObject);
        }
        BakeBoardChestInSingleMesh();
    }

    /// <summary>
    /// A new texture-bake result is created on every call. Atlases are built before the mesh is
    /// cleared and refilled, because the mesh baker takes those results before adding the queued
    /// objects and applying.
    /// </summary>
    void BakeBoardChestInSingleMesh()
    {
        MB3_MeshBaker mm = chestBaker.GetComponentInChildren<MB3_MeshBaker>();
        chestBaker.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();

        float timeStart = Time.realtimeSinceStartup;
        chestBaker.CreateAtlases(); //required because created in editor.
        mm.ClearMesh();
        mm.textureBakeResults = chestBaker.textureBakeResults;
        mm.AddDeleteGameObjects(chestBaker.GetObjectsToCombine().ToArray(), null, true);
        mm.Apply();
    }

    #endregion

    #region 
    /// <summary>
    /// Waits one second, moves the camera, then walks abs(to-from) stairs in the direction set by
    /// isReversePlay, with canChangeTurn false. It then fixes the final stair, clears reverse play
    /// and checks that stair for events. A target outside 1..totalGameplayStair does not walk, and
    /// runs the check with ignore set.
    /// </summary>
    IEnumerator MoveFromToStairWise(int from, int to)
    {        
        yield return new WaitForSeconds(1);

        GameManager.Instance.DicePlayCameraPosition();
        if(to >= 1 && to <= GlobalProperties.totalGameplayStair)
        {     
            yield return StartCoroutine(MovePlayerTowards(GameManager.Instance.currentPlayer.playerId, Mathf.Abs(to - from), false));
            
            yield return new WaitForSeconds(0.1f);
            GameManager.Instance.currentPlayer.SetPosition(to, 1f);

            yield return new WaitForSeconds(0.2f);
            GameManager.Instance.isReversePlay = false;
            CheckForElementsOnStep(to, false, true);
        }
        else
        {
            GameManager.Instance.isReversePlay = false;
            CheckForElementsOnStep(to, true, true);
        }
    }
    
    /// <summary>
    /// Slides the model straight between two stairs over the given seconds. i can pass 1 on the
    /// last frame; Vector3.Lerp clamps it, so the model ends exactly on the target. For example,
    /// time=1.5 means rate≈0.667 per second.
    /// </summary>
    IEnumerator MoveTo(int from, int to, float time)
    {   
        Debug.Log("Move Start");
        float i = 0.0f;
        float rate = 1.0f / time;  
        players[GameManager.Instance.turnCounter].transform.rotation = Quaternion.LookRotation(wayPoints[to-1].position - wayPoints[from-1].position);

        while (i < 1.0f) {
            i += Time.deltaTime * rate;        
            players[GameManager.Instance.turnCounter].transform.position = Vector3.Lerp(wayPoints[from-1].position, wayPoints[to-1].position, i);
            yield return null;
        }

        GameManager.Instance.currentPlayer.SetPosition(to, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // A pending post-ladder walk is started and then cleared, so the next MoveTo falls through
        // to the step check. For example, landing on 40 with 5 pending walks to 45. The target is
        // clamped to 0..50.
        if(afterLadderWalkStairs > 0)
        {
            StartCoroutine(MoveFromToStairWise(to, Mathf.Clamp(to + afterLadderWalkStairs, 0, 50)));
            afterLadderWalkStairs = 0;
        }
        else if(afterLadderWalkStairs < 0)
        {
            GameManager.Instance.isReversePlay = true;
            StartCoroutine(MoveFromToStairWise(to, Mathf.Clamp(to + afterLadderWalkStairs, 0, 50)));
            afterLadderWalkStairs = 0;
        }
        else{
            // When a chest is being opened by hand, the step check runs without ending the turn.
            if(!ChestManager.Instance.isManualOpenChest)
            {    
                instace.CheckForElementsOnStep(to, false, true);
            }
            else
            {
                instace.CheckForElementsOnStep(to, false, false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs when GameManager configures the board for a turn. It places and faces the current
    /// model, makes it visible, then refreshes indicators, event markers and overlap hiding.
    /// </summary>
    void PlayerControl_Turn(PlayerControl player)
    {
        SetMyPosition(player.currentStairPosition - 1);
        LookPosition(player.currentStairPosition);

        for(int i = 0; i < players.Count; i++)
        {
            if(i == GameManager.Instance.turnCounter)
                players[i].SetActive(true);

        }

        PlacePlayerIndications(player.playerId);
        OnPlayerTurnOver();
        CheckForPlayerViewOnDiceBoard();
    }

    /// <summary>
    /// Players on a stair above 0 get their indicator moved to that waypoint plus their offset, and
    /// the current-player marker is moved to the current player's stair. A player on stair 0 has
    /// its indicator and the current marker turned off.
    /// </summary>
    void PlacePlayerIndications(int playerId)
    {
        for(int i = 0; i < GameManager.Instance.Players.Count; i++)
        {
            PlayerControl player = GameManager.Instance.Players[i].GetComponent<PlayerControl>();
            int positionFree = player.currentStairPosition;
            if(positionFree > 0)
            {
                playersIndications[i].position = wayPoints[Mathf.Clamp(positionFree - 1, 0, GlobalProperties.totalGameplayStair - 1)].position + playerIndicatorDisplace[i];
                currentPlayerIndication.position = wayPoints[Mathf.Clamp(GameManager.Instance.currentPlayer.currentStairPosition - 1, 0, GlobalProperties.totalGameplayStair - 1)].position;
                currentPlayerIndication.gameObject.SetActive(true);
            }
            else
            {
                currentPlayerIndication.gameObject.SetActive(false);
                playersIndications[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears old pieces, then places one object per pattern entry. Each object sits at stair
    /// Value[1], points at stair Value[0], and is stretched along its z axis to their distance.
    /// Snake width is dist*0.1 clamped to 1..2, so a distance of 15 gives 1.5. The ladder texture
    /// repeats 0.2*dist times, so rungs keep their spacing. Pieces are raised 0.2 above the board.
    /// </summary>
    public void SetSnakeAndLadders(Pattern selectedPattern)
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs.
        for(int j = 0; j < snakeAndLadderPlacements.childCount; j++)
        {
            Destroy(snakeAndLadderPlacements.GetChild(j).gameObject);
        }

        foreach(KeyValuePair<string, int[]> snake in selectedPattern.snakData)
        {
            GameObject snk = (GameObject)Instantiate(snakeObject, wayPoints[snake.Value[1] - 1].position, Quaternion.identity);
            snk.transform.LookAt(wayPoints[snake.Value[0] - 1].transform.position);
            snk.transform.parent = snakeAndLadderPlacements;

            float dist = Vector3.Distance(wayPoints[snake.Value[1] - 1].position, wayPoints[snake.Value[0] - 1].position);
            snk.transform.localScale = new Vector3(Mathf.Clamp(dist * 0.1f, 1, 2), 1, dist);
            snk.transform.position += Vector3.up * 0.2f;
        }

        foreach(KeyValuePair<string, int[]> ladder in selectedPattern.laderData)
        {
            GameObject ld = (GameObject)Instantiate(ladderObject, wayPoints[ladder.Value[1] - 1].position, Quaternion.identity);
            ld.transform.LookAt(wayPoints[ladder.Value[0] - 1].transform.position);
            ld.transform.parent = snakeAndLadderPlacements;

            float dist = Vector3.Distance(wayPoints[ladder.Value[1] - 1].position, wayPoints[ladder.Value[0] - 1].position);
            ld.transform.localScale = new Vector3(1, 1, dist);
            ld.transform.GetChild(0).renderer.material.SetTextureScale("_MainTex", new Vector2(1, 0.2f * dist));
            ld.transform.position += Vector3.up * 0.2f;
        }
    }

    /// <summary>
    /// Same layout as the single-pattern overload. Entries whose key is missing from original are
    /// tinted, snakes white and ladders yellow, so added pieces stand out.
    /// </summary>
    public void SetSnakeAndLadders(Pattern selectedPattern, Pattern original)
    {
        for(int j = 0; j < snakeAndLadderPlacements.childCount; j++)
        {
            Destroy(snakeAndLadderPlacements.GetChild(j).gameObject);
        }

        foreach(KeyValuePair<string, int[]> snake in selectedPattern.snakData)
        {
            GameObject snk = (GameObject)Instantiate(snakeObject, wayPoints[snake.Value[1] - 1].position, Quaternion.identity);
            snk.transform.LookAt(wayPoints[snake.Value[0] - 1].transform.position);
            snk.transform.parent = snakeAndLadderPlacements;

            float dist = Vector3.Distance(wayPoints[snake.Value[1] - 1].position, wayPoints[snake.Value[0] - 1].position);
            snk.transform.localScale = new Vector3(Mathf.Clamp(dist * 0.1f, 1, 2), 1, dist);
            snk.transform.position += Vector3.up * 0.2f;

            if(!original.snakData.ContainsKey(snake.Key))
            {
                snk.transform.GetChild(0).renderer.material.SetColor("_Color", Color.white);
            }
        }

        foreach(KeyValuePair<string, int[]> ladder in selectedPattern.laderData)
        {
            GameObject ld = (GameObject)Instantiate(ladderObject, wayPoints[ladder.Value[1] - 1].position, Quaternion.identity);
            ld.transform.LookAt(wayPoints[ladder.Value[0] - 1].transform.position);
            ld.transform.parent = snakeAndLadderPlacements;

            float dist = Vector3.Distance(wayPoints[ladder.Value[1] - 1].position, wayPoints[ladder.Value[0] - 1].position);
            ld.transform.localScale = new Vector3(1, 1, dist);
            ld.transform.GetChild(0).renderer.material.SetTextureScale("_MainTex", new Vector2(1, 0.2f * dist));
            ld.transform.position += Vector3.up * 0.2f;

            if(!original.laderData.ContainsKey(ladder.Key))
            {
                ld.transform.GetChild(0).renderer.material.SetColor("_Color", Color.yellow);
            }
        }
    }

    /// <summary>
    /// Six markers are enough because OnPlayerTurnOver looks at no more than six stairs and places
    /// at most one marker per stair.
    /// </summary>
    void GenerateInitialMarkers()
    {
        generatedMarkers = new List<SNLMarkers>();

        for(int i = 0; i < 6; i++)
        {
            GameObject obj = (GameObject) Instantiate(snakesAndLaddersMarkerPrefab);
            obj.GetComponent<Transform>().SetParent(transform);
            obj.GetComponent<Transform>().localPosition = Vector3.zero;
            generatedMarkers.Add(obj.GetComponent<SNLMarkers>());
            generatedMarkers[i].Disable();
        }
    }

    void ClearGeneratedMarkers()
    {
        for(int i = 0; i < generatedMarkers.Count; i++)
        {
            generatedMarkers[i].Disable();
        }
    }

    /// <summary>
    /// Hides all markers, then marks the stairs the player can reach with one die roll. Forward
    /// covers stairs cur+1 to cur+6, capped at the last stair; players in reversePlayList see cur-1
    /// down to cur-6 instead, limited to 1 or more. On each stair a ladder wins over a snake, and a
    /// snake over a chest. Green marks a ladder, red a snake, chestMarkerColor a chest.
    /// </summary>
    public void OnPlayerTurnOver()
    {
        ClearGeneratedMarkers();

        int countMarkers = 0;
        if(!GameManager.Instance.chestPowerDataTemplate.reversePlayList.Exists(i => i.playerId == GameManager.Instance.currentPlayer.playerId))
        {
            for(int i = CurrentStairsPos + 1; i <= Mathf.Clamp(CurrentStairsPos + 6, 0, GlobalProperties.totalGameplayStair); i++)
            {
                if(SandLGenration.Instance.CheckForLadderPostion(i) > 0){
                    // Parenting to the waypoint with zero local position and rotation keeps the
                    // marker aligned with that stair's orientation.
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(Color.green);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
                else if(SandLGenration.Instance.CheckForSnakePostion(i) > 0)
                {
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(Color.red);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
                else if(MagicalChestGenerator.Instance.IsMagicalChestAtPosition(i))
                {
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(chestMarkerColor);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
            }
        }
        else //in case the player has collected the pass back chest
        {
            // On stair 0 both bounds clamp to 1, so only stair 1 is checked.
            for(int i = Mathf.Clamp(CurrentStairsPos - 1, 1, GlobalProperties.totalGameplayStair); i >= Mathf.Clamp(CurrentStairsPos - 6, 1, GlobalProperties.totalGameplayStair); i--)
            {
                if(SandLGenration.Instance.CheckForLadderPostion(i) > 0){
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(Color.green);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
                else if(SandLGenration.Instance.CheckForSnakePostion(i) > 0)
                {
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(Color.red);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
                else if(MagicalChestGenerator.Instance.IsMagicalChestAtPosition(i))
                {
                    generatedMarkers[countMarkers].transform.SetParent(wayPoints[i - 1].transform);
                    generatedMarkers[countMarkers].transform.localPosition = Vector3.zero;
                    generatedMarkers[countMarkers].transform.localEulerAngles = Vector3.zero;
                    generatedMarkers[countMarkers].SetColor(chestMarkerColor);
                    generatedMarkers[countMarkers].Enable();
                    countMarkers += 1;
                }
            }
        }
    }
    
    /// <summary>
    /// Converts the player's stair and the step count to waypoint indices. If the move would pass
    /// the last stair, the target equals the start, so the model steps onto its own waypoint and
    /// goes no further. For example: total 100, stair 97, roll 5. A target index of 0, such as
    /// stair 0 rolling 1, skips the walk completely.
    /// </summary>
    IEnumerator MovePlayerTowards(int playerId, int totalStairsToClimb, bool canChangeTurn = true)
    {
        PlayerControl currPlayer = GameManager.Instance.Players[playerId].GetComponent<PlayerControl>();
        int startingIndex = Mathf.Clamp(currPlayer.currentStairPosition - 1, 0, GlobalProperties.totalGameplayStair - 1);
        int targetWayPointIndex = Mathf.Clamp(currPlayer.currentStairPosition + totalStairsToClimb - 1, 0, GlobalProperties.totalGameplayStair - 1);

        if(currPlayer.currentStairPosition + totalStairsToClimb > GlobalProperties.totalGameplayStair)
        {
            targetWayPointIndex = startingIndex;
            Debug.LogWarning("Check For Dice Is Less Than Total GameplayStair");
        }

        if(targetWayPointIndex > 0)
        {
            if(GameManager.Instance.isReversePlay)
            {
                // The reverse target is recomputed from the stair minus the steps. For example,
                // stair 10 moving back 3 runs indices 9 down to 6.
                targetWayPointIndex = Mathf.Clamp(currPlayer.currentStairPosition - totalStairsToClimb - 1, 0, GlobalProperties.totalGameplayStair - 1);

                for(int i = startingIndex; i >= targetWayPointIndex; i--)
                {
                    if(i == startingIndex && i != targetWayPointIndex && !players[playerId].GetComponent<UICharacterConfig>().IsInAir())
                    {
                        players[playerId].GetComponent<UICharacterConfig>().animator.SetTrigger("Run");
                    }
                    // The stop blend starts one stair before the end, so its stopIdle trigger
                    // fires halfway through that climb and the idle blends in as the model
                    // arrives.
                    if(i == targetWayPointIndex + 1 && !players[playerId].GetComponent<UICharacterConfig>().IsInAir())
                    {
                        StartCoroutine(HandleStopAnimationBlending(players[playerId].GetComponent<UICharacterConfig>().animator, eachStairClimbTime));
                    }

                    if(!currPlayer.wannaPlayInTower) /// While we are playing in tower game no need to check for player position in Dice Play Cam otherwise Errorf.
                    {
                        PlayerControl.RaiseOnStairClimb(playerId, i + 1);
                    }
                    yield return StartCoroutine(ClimbParticularStair(players[playerId].transform, i));
                }
            }
            else
            {
                // The loop includes startingIndex itself. For example, stair 5 rolling 3 runs
                // i=4..7, visiting stairs 5 through 8.
                for(int i = startingIndex; i <= targetWayPointIndex; i++)
                {
                    if(i == startingIndex && i != targetWayPointIndex && !players[playerId].GetComponent<UICharacterConfig>().IsInAir())
                    {
                        players[playerId].GetComponent<UICharacterConfig>().animator.SetTrigger("Run");
                    }
                    if(i == targetWayPointIndex - 1 && !players[playerId].GetComponent<UICharacterConfig>().IsInAir())
                    {
                        StartCoroutine(HandleStopAnimationBlending(players[playerId].GetComponent<UICharacterConfig>().animator, eachStairClimbTime));
                    }

                    if(!currPlayer.wannaPlayInTower) /// While we are playing in tower game no need to check for player position in Dice Play Cam otherwise Errorf.
                    {
                        PlayerControl.RaiseOnStairClimb(playerId, i + 1); /// To Move DiceView Camera when walking.
                    }
                    yield return StartCoroutine(ClimbParticularStair(players[playerId].transform, i));
                }
            }
        }

        // Control passes to the animation controller after walking, or straight away when no walk
        // happened. canChangeTurn is passed on unchanged.
        boardAnimationController.OnMovePlayerTowards(playerId, totalStairsToClimb, currPlayer, canChangeTurn);
    }

    /// <summary>
    /// Moves and turns the model toward one waypoint over eachStairClimbTime seconds. Position
    /// lerps and rotation slerps with the same factor, so both finish on the same frame.
    /// </summary>
    IEnumerator ClimbParticularStair(Transform player, int stairNumber)
    {
        float rate = 1.0f / eachStairClimbTime;
        float i = 0.0f;
        Vector3 fromPos = player.position;
        Vector3 toPos = wayPoints[stairNumber].position;
        Quaternion fromRot = player.rotation;
        Quaternion toRot = Quaternion.LookRotation(toPos - fromPos);
        while(i < 1.0f)
        {
            i += rate * Time.deltaTime;
            player.position = Vector3.Lerp(fromPos, toPos, i);
            player.rotation = Quaternion.Slerp(fromRot, toRot, i);
            yield return 0;
        }
    }

    /// <summary>
    /// Fires stopIdle once, when the timer reaches half of time, then runs out the rest of the
    /// timer.
    /// </summary>
    IEnumerator HandleStopAnimationBlending(Animator animator, float time)
    {
        float rate = 1.0f / time;
        float i = 0.0f;
        bool isStop = false;
        while(i < 1.0f)
        {
            i += rate * Time.deltaTime;
            if(i >= 0.5f && !isStop)
            {
                animator.SetTrigger("stopIdle");
                isStop = true;
            }
            yield return 0;
        }
    }
}
