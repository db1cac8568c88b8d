/*
 * Drives a pre-game screen where each local player picks a name and a character model, then hands
 * those choices to the game when play starts. Opening activates the object and slides three panels
 * in from offsets around positions recorded in Awake. Closing slides them out and deactivates the
 * object after the same duration, which triggers OnDisable. Enabling resets every character slot,
 * spawns one model per player under characterPoints and subscribes to MainUIManager.onSceneLoad;
 * disabling destroys those models and unsubscribes. The start methods fill playerNames,
 * PlayerManager counts and GlobalProperties, and the later load of scene 1 creates the players.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameScreen : MonoBehaviour, IScreenTransition
{
    #region PUBLIC_VARS

    public RectTransform topPanel;
    public RectTransform bottomPanel;
    public RectTransform middlePanel;

    public List<InputField> playerNameInputField;
    public List<string> playerNames;

    public AnimationCurve animationCurve;

    public List<GameObject> playerEditSubPanels;
    public List<GameObject> playerEditNameSubPanels;
    public List<RectTransform> characterPoints;
    public List<Transform> petPoints;
    public List<Text> nameTexts;

    public GameObject characterIns;

    public float charactorRotationSpeed;
    /// <summary>
    /// Reallocated in SetupCharactersOnEnable with one false entry per player each time the screen
    /// is enabled.
    /// </summary>
    public bool[] isCharacterRotating;

    #endregion

    #region PRIVATE_VARS

    private Vector2 initialTopPanelPosition;
    private Vector2 initialBottomPanelPosition;
    private Vector2 initialMiddlePanelPosition;
    /// <summary>
    /// Player count captured when models are spawned, so DestroyCharactersOnDisable tears down
    /// exactly that many slots even if playerCount is changed afterwards by the resume or network
    /// start methods.
    /// </summary>
    private int spawnedCharacterCount;

    #endregion

    #region SCREEN_TRANSITION_METHODS

    public void OpenThisScreen(float animationTime)
    {
        // Activating first lets Awake run on the first opening, so the resting panel positions
        // exist before the animation offsets are computed from them.
        gameObject.SetActive(true);

        HandleOpenAnimation(animationTime);
    }

    public void CloseThisScreen(float animationTime)
    {
        // The panels slide out while CloseAfter deactivates the object once animationTime has
        // passed; the instruction overlay is hidden at once.
        HandleCloseAnimation(animationTime);
        if (characterIns.activeSelf == true) 
        {
            characterIns.SetActive(false);
        }
    }

    #endregion

    #region MONO_BEHAVIORS

    /// <summary>
    /// Stores the panels' resting positions; both animations offset from these values, so they must
    /// be read while the panels are still in place.
    /// </summary>
    void Awake()
    {
        initialTopPanelPosition = topPanel.anchoredPosition;
        initialBottomPanelPosition = bottomPanel.anchoredPosition;
        initialMiddlePanelPosition = middlePanel.anchoredPosition;
    }

    void OnEnable()
    {
        // Slot choices are reset before SetupCharactersOnEnable instantiates models from them, so
        // every opening starts from the default character.
        SetCharacters();
        MultiPlayerManager.Instance.SetNetwork(true);
        SetupCharactersOnEnable();
        MainUIManager.onSceneLoad += HandleonSceneLoad;
        NodeNetworkManager.Instance.Disconnect();
    }
    void OnDisable()
    {
        DestroyCharactersOnDisable();
        MainUIManager.onSceneLoad -= HandleonSceneLoad;
    }

    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Sets every slot to character 0 when DataManager reports the character purchase, otherwise to
    /// 1, since both arrow buttons skip index 0 when it is not purchased.
    /// </summary>
    void SetCharacters()
    {
        for (int i = 0; i < PlayerManager.instance.playerCharacters.Length; i++)
        {
            if (DataManager.Instance.isCharacterPurchased)
            {
                PlayerManager.instance.playerCharacters[i] = 0;
            }
            else 
            {
                PlayerManager.instance.playerCharacters[i] = 1;
            }
        }
    }

    public void OnGameStart()
    {
        // Clears saved game data and resume state so the new match does not restore an old one;
        // AddPlayerNames then fills playerNames.
        PlayerPrefs.DeleteKey(GlobalProperties.PlayerGameDataKey);
        GlobalProperties.isResumingGame = false;
        GlobalProperties.resumingGameState = null;
        GlobalProperties.totalPlayers = PlayerManager.instance.playerCount;
        AddPlayerNames();
    }

    /// <summary>
    /// Steps the slot backwards through characterTypes, wrapping from 0 to the last index. Without
    /// the purchase, landing on 0 jumps to the last index too: with 4 types, a slot at 1 goes to 0
    /// and then to 3. The new model replaces the old one under the slot's point and its name is
    /// shown.
    /// </summary>
    public void OnLeftButtonPressed(int index)
    {
        Vector3 tempPos = characterPoints[index].position;
        int characterid = PlayerManager.instance.playerCharacters[index];

        if (characterid == 0)
        {
            characterid = PlayerManager.instance.characterTypes.Count-1;
        }
        else  
        {
            characterid -= 1;
        }
        if (!DataManager.Instance.isCharacterPurchased)
        {
            if (characterid == 0) 
            {
                characterid = PlayerManager.instance.characterTypes.Count - 1;
            }
        }
        Debug.Log(3);
        GameObject go = Instantiate(PlayerManager.instance.characterTypes[characterid], tempPos, characterPoints[index].rotation) as GameObject;
        if (go != null)
        {
            PlayerManager.instance.playerCharacters[index] = characterid;
            DestroyAllChild(characterPoints[index]);
            go.transform.SetParent(characterPoints[index]);
            go.transform.localScale = Vector3.one;
            nameTexts[index].text = go.GetComponent<UICharacterConfig>().characterName;
        }
    }

    /// <summary>
    /// Scales the current model flat along x and swaps in ob partway through. i grows by
    /// deltaTime/time each frame; once it passes time/2 the old child is destroyed, ob is parented
    /// at zero scale and its name shown, and later frames grow the point's first child back toward
    /// full scale. With time 1, the swap happens when i first exceeds 0.5.
    /// </summary>
    public IEnumerator rotationEffect(float time, int tempIndex, GameObject ob, float tempRotateSpeed)
    {
        float i = 0;
        float rate = 1 / time;
        bool temp = false;
        Vector3 ggwp = new Vector3(0.0f, 1.0f, 1.0f);
        while (i <= 1)
        {
            i += Time.deltaTime * rate;
            if (i < time / 2)
            {
                characterPoints[tempIndex].GetChild(0).localScale = Vector3.Lerp(Vector3.one, ggwp, i);
            }
            else  
            {
                characterPoints[tempIndex].GetChild(0).localScale = Vector3.Lerp(ggwp, Vector3.one, i);
            }
            if (i > time / 2 && temp == false)
            {
                temp = true;
                Destroy(characterPoints[tempIndex].GetChild(0).gameObject);
                ob.transform.SetParent(characterPoints[tempIndex]);
                ob.transform.localScale = Vector3.zero;
                nameTexts[tempIndex].text = ob.GetComponent<UICharacterConfig>().characterName;
            }
            Debug.Log("Rotate");
            yield return 0;
        }
        temp = false;
    }

  



    /// <summary>
    /// Steps the slot forwards, wrapping from the last index to 0; without the purchase, 0 becomes
    /// 1. With 4 types, a slot at 3 goes to 0 and then to 1.
    /// </summary>
    public void OnRightButtonPressed(int index)
    {
        Vector3 tempPos = characterPoints[index].position;
        int characterid = PlayerManager.instance.playerCharacters[index];

            if (characterid == PlayerManager.instance.characterTypes.Count - 1)
            {
                characterid = 0;
            }
            else
            {
                characterid += 1;
            }
        if (!DataManager.Instance.isCharacterPurchased) 
        {
            if (characterid == 0) 
            {
                characterid = 1;
            }
        }
            GameObject go = Instantiate(PlayerManager.instance.characterTypes[characterid], tempPos, characterPoints[index].rotation) as GameObject;
        if (go != null)
        {
            PlayerManager.instance.playerCharacters[index] = characterid;
            DestroyAllChild(characterPoints[index]);
            go.transform.SetParent(characterPoints[index]);
            go.transform.localScale = Vector3.one;
            nameTexts[index].text = go.GetComponent<UICharacterConfig>().characterName;
        }
    }
    #endregion

    #region PRIVATE_METHODS

    private void HandleonSceneLoad(int sceneId)
    {
        // Scene 1 is the load that triggers player creation; this handler is only attached while
        // the screen is enabled.
        if (sceneId == 1)
        {
            StartCoroutine(StopTheLoading());
        }
        else 
        {
            Debug.Log("Different scene");
        }
    }

    private void DestroyAllChild(Transform target)
    {
        for (int i = 0; i < target.childCount; i++)
        {
            Destroy(target.GetChild(0).gameObject);
        }
    }
    private void SetupCharactersOnEnable()
    {
        isCharacterRotating = new bool[PlayerManager.instance.playerCount];
        spawnedCharacterCount = PlayerManager.instance.playerCount;
        // The instruction overlay shows only while the status is 0, and the status is set to 1 so
        // later openings keep it hidden.
        if (DataManager.Instance.characterInstructionStatus == 0) 
        {
            DataManager.Instance.characterInstructionStatus = 1;
            characterIns.SetActive(true);
        }
        else 
        {
            characterIns.SetActive(false);
        }
        // Each of the first playerCount slots gets its panels shown and a model of its stored
        // character parented to its point at unit scale; the lists must hold at least that many
        // entries.
        for (int i = 0; i < PlayerManager.instance.playerCount; i++)
        {
            playerEditSubPanels[i].SetActive(true);
            playerEditNameSubPanels[i].SetActive(true);
            Vector3 tempPos = characterPoints[i].position;
            GameObject go = Instantiate(PlayerManager.instance.characterTypes[PlayerManager.instance.playerCharacters[i]], tempPos, characterPoints[i].rotation) as GameObject;

            go.transform.SetParent(characterPoints[i]);
            go.transform.localScale = Vector3.one;
            nameTexts[i].text = go.GetComponent<UICharacterConfig>().characterName;
        }
    }

    void DestroyCharactersOnDisable()
    {
        // Expects each slot to still have a model as its first child.
        for (int i = 0; i < spawnedCharacterCount; i++)
        {
            playerEditSubPanels[i].SetActive(false);
            playerEditNameSubPanels[i].SetActive(false);
            Destroy(characterPoints[i].GetChild(0).gameObject);
        }
    }

    private void HandleOpenAnimation(float animationTime)
    {
        // The top panel enters from 300 units below its rest position; bottom and middle enter
        // from 300 above, since subtracting (0,-300) adds 300.
        StartCoroutine(PerformPositionAnimation(topPanel, initialTopPanelPosition - new Vector2(0, 300), initialTopPanelPosition, animationTime));
        StartCoroutine(PerformPositionAnimation(bottomPanel, initialBottomPanelPosition - new Vector2(0, -300), initialBottomPanelPosition, animationTime));
        StartCoroutine(PerformPositionAnimation(middlePanel, initialMiddlePanelPosition - new Vector2(0, -300), initialMiddlePanelPosition, animationTime));
        return;
    }

    private void HandleCloseAnimation(float animationTime)
    {
        // Reverse of opening: the top panel leaves upward by 300 and the other two downward by
        // 300, while CloseAfter waits the same time before deactivating.
        StartCoroutine(PerformPositionAnimation(topPanel, initialTopPanelPosition, initialTopPanelPosition - new Vector2(0, -300), animationTime));
        StartCoroutine(PerformPositionAnimation(bottomPanel, initialBottomPanelPosition, initialBottomPanelPosition - new Vector2(0, 300), animationTime));
        StartCoroutine(PerformPositionAnimation(middlePanel, initialMiddlePanelPosition, initialMiddlePanelPosition - new Vector2(0, 300), animationTime));
        StartCoroutine(CloseAfter(animationTime));
        return;
    }

    private void AddPlayerNames()
    {
        playerNames = new List<string>();
        playerNames.Clear();
        for (int i = 0; i < PlayerManager.instance.playerCount; i++)
        {
            // An empty field gets a default name from its 1-based slot, so slot 0 becomes Player1.
            if (playerNameInputField[i].text != string.Empty)
            {
                playerNames.Add(playerNameInputField[i].text);
            }
            else
            {
                playerNames.Add("Player" + (i + 1));
            }
        }
        // A single human gets a second entry, BOT, so the list holds two names in the
        // single-player case that CreatePlayer handles with CreateAI.
        if (PlayerManager.instance.playerCount == 1)
        {
            playerNames.Add("BOT");
        }
    }

    public void AddResumeGamePlayerNames()
    {
        playerNames = new List<string>();
        playerNames.Clear();
        // Names come from the saved local players; their count replaces playerCount, and each
        // slot's character is restored from selectedPlayerIndex by the same index, so
        // playerCharacters must be at least that long.
        playerNames = GlobalProperties.localPlayers.Select(l => l.name).ToList();
        PlayerManager.instance.playerCount = playerNames.Count;
        GlobalProperties.totalPlayers = playerNames.Count;
        for (int i = 0; i < playerNames.Count; i++)
        {
            PlayerManager.instance.playerCharacters[i] = GlobalProperties.localPlayers[i].selectedPlayerIndex;
        }
        MainUIManager.instance.LoadNetworkGamePlay();
    }

    public void StartNetworkGame()
    {
        playerNames = new List<string>();
        playerNames.Clear();
        // Names and character IDs are read from two enumerations of the same dictionary with no
        // change between them, so entry i of each belongs to the same network player.
        playerNames = MultiPlayerManager.Instance.networkPlayers.Select(l => l.Value.playerName).ToList();
        PlayerManager.instance.playerCount = playerNames.Count;
        GlobalProperties.totalPlayers = playerNames.Count;
        int count = 0;
        foreach (KeyValuePair<string, NetworkPlayerConfig> player in MultiPlayerManager.Instance.networkPlayers)
        {
            PlayerManager.instance.playerCharacters[count++] = player.Value.characterID;
        }
        MainUIManager.instance.LoadNetworkGamePlay();
    }

    private void CreatePlayer()
    {
        // One total player means a match against the AI; any other count creates that many
        // players.
        if (GlobalProperties.totalPlayers == 1)
        {
            GameManager.Instance.CreateAI();
        }
        else
        {
            GameManager.Instance.CreatePlayers(GlobalProperties.totalPlayers);
        }
    }
    #endregion

    #region COROUTINES

    private IEnumerator PerformPositionAnimation(RectTransform target, Vector2 moveFrom, Vector2 moveTo, float animationTime)
    {
        float i = 0f;
        // i is the normalised progress: with animationTime 0.5, rate is 2 and at 60 frames per
        // second the loop ends after about 30 frames. The curve shapes the easing.
        float rate = 1f / animationTime;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            target.anchoredPosition = Vector2.Lerp(moveFrom, moveTo, animationCurve.Evaluate(i));
            yield return 0;
        }
    }

    private IEnumerator PerformScaleAnimation(RectTransform target, Vector2 scaleFrom, Vector2 scaleTo, float animationTime)
    {
        float i = 0f;
        float rate = 1f / animationTime;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            // Assigning a Vector2 to localScale sets z to 0.
            target.localScale = Vector2.Lerp(scaleFrom, scaleTo, animationCurve.Evaluate(i));
            yield return 0;
        }
    }

    private IEnumerator CloseAfter(float animationTime)
    {
        yield return new WaitForSeconds(animationTime);
        // Deactivation runs OnDisable, which destroys the models and detaches the scene-load
        // handler.
        gameObject.SetActive(false);
    }

    private IEnumerator StopTheLoading()
    {
        // Players are created before the gameplay panel is activated and the other panels are
        // closed.
        CreatePlayer();
        MainUIManager.instance.gamePlayMutliplayer.gameObject.SetActive(true);
        MainUIManager.instance.CloseAllPanels();
        yield return 0;
    }
    #endregion
}
