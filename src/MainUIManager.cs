/*
 * Central UI controller for the menu scene. A static instance set in Awake lets other components
 * open screens, panels and scene loads through it. Screen changes run through a coroutine that
 * fades a shared full-screen image to black, swaps which GameObjects are active, records the
 * current and previous screens and fades back, while a flag blocks the Android back key mid-fade.
 * Scene loads show the loading screen and fire onSceneLoad; for multiplayer, fake multiplayer or
 * resumed games they also create players and show the gameplay panel. A connection check sets a
 * flag that another coroutine polls before room selection opens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainUIManager : MonoBehaviour
{
    /// <summary>
    /// Signature of the static onSceneLoad event; it receives the build index that SceneLoader
    /// loaded.
    /// </summary>
    public delegate void OnSceneLoad(int sceneId);

    /// <summary>
    /// Seconds the connection check keeps retrying before it reports failure.
    /// </summary>
    private const float internetConnectingWaitTime = 5.0f;

    public GameObject mainCanvas, canvas3D, backgroundCanvas;
    public GameObject mainScreen = null;
    public GameObject characterSelectionScreen = null;
    public GameObject playerEditingScreen = null;
    public LoadingScreen loadingScreen = null;
    public GameOverScreen gameOverPanel = null;
    public PanelTopBar topPanel = null;
    public int playerCount;
    public GameObject mainScreenPlayer = null;
    public static MainUIManager instance;
    /// <summary>
    /// This field is static, so it keeps its value across scene loads. ResetGame reads it to choose
    /// the main screen or the power upgrades panel and then clears it; SkipGameplayAndGOTOMainMenu
    /// sets it again.
    /// </summary>
    public static bool wantToLoadMainScreen = true;
    public OnlineGameOptionsView onlineGameOptionView;
    public OnlineGameJoiningView onlineGameJoiningView;
    public OfflineGameJoiningView offlineGameJoiningView;
    public OfflineGameOptionsView offlineGameOptionView;
    public LoaderView loaderView;
    public MessageView messageView;
    public RateUsBox rateUsView;
    public PanelBet multiplayerBetRoomPanel;
    public PanelShop shopPanel;
    public PanelPowerUpgrades powerUpgradesPanel;
    public FriendRequestPopup requestPopup;
    public PanelBet betSelectionView;
    public PanelGamePlayNew gamePlayMutliplayer;
    public PanelPlayerProfile panelPlayerProfile;
    public PanelChestPower uiChestPowerPanel;
    public PanelNotEnoughCoins panelNotEnoughCoins;
    public PanelLevelUp panelLevelUp;
    public InternetConnectionError panelInternetConnectionError;
    public GameObject canvasCameras, playerModel;
    public PlayWithFriend panelPlayWithfriend;
    public CharacterPurchase characterPurchase;
    /// <summary>
    /// Set by OnConnectionSuccess and OnConnectionFail, and polled each frame by WaitForConnection.
    /// </summary>
    public bool isConnectedToInternet;
    /// <summary>
    /// Handle of the running connection check, kept so that the check can stop itself on timeout.
    /// </summary>
    Coroutine internetChecking;
    /// <summary>
    /// True while ScreenTransition runs; HandleAndroidBackButton ignores Escape until it clears, so
    /// a back press cannot start a second, overlapping fade.
    /// </summary>
    bool isScreenTransitioning;
    public static event OnSceneLoad onSceneLoad;
    /// <summary>
    /// ScreenTransition makes currentScreen the target of each transition and previousScreen its
    /// source; CloseShopScreen uses previousScreen to go back.
    /// </summary>
    GameObject currentScreen = null, previousScreen;

    void Start()
    {
        DataManager.Instance.selectedCharacterIndex = 0;
        // Keeps the device screen from dimming or locking while the game is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitializeDrizel();
    }

    void Update()
    {
        HandleAndroidBackButton();
    }

    public void InitializeDrizel()
    {
        // Uses the Android Java bridge to get the current activity's application context and
        // passes it to the static start method of the Java class named below.
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Drizzle = new AndroidJavaClass("com.ticlock.Drizzle");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        Drizzle.CallStatic("start", context);
    }


    public void ActivateCanvasCameras()
    {
        canvasCameras.SetActive(true);
    }


    public void DeactivateCanvasCameras()
    {
        canvasCameras.SetActive(false);
    }


    public void OpenCharacterSelectionScreen()
    {
        UIManager2.instance.currentScreen = UIScreens.CharacterSelectionScreen;
        Debug.Log(currentScreen);
        StartCoroutine(ScreenTransition(currentScreen, characterSelectionScreen, .5f));
        Singleton<AnalyticsManager>.Instance.LogScreen("PlayerSelectionScreen");
    }

    public void OpenPlayerEditingScreen()
    {
        UIManager2.instance.currentScreen = UIScreens.PlayerScreen;
        CloseSettingsPanel();
        StartCoroutine(ScreenTransition(currentScreen, playerEditingScreen, .5f));
        Singleton<AnalyticsManager>.Instance.LogScreen("PlayerNameScreen");
    }

    /// <summary>
    /// Fades from the whole main canvas, not from currentScreen, to the bet room panel, and hides
    /// the 3D player model first.
    /// </summary>
    public void OpenRoomSelectionScreen()
    {
        playerModel.SetActive(false);
        StartCoroutine(ScreenTransition(mainCanvas, multiplayerBetRoomPanel.gameObject, .5f));
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Play Button Click", "Play Button Click", 1);
    }

    /// <summary>
    /// Within this class only OnConnectionSuccess sets the flag to true, reached through the check
    /// that ReCheckInternetConnetcion starts, so that check must run for room selection to open.
    /// </summary>
    public void WaitTillConnectToInternet()
    {
        isConnectedToInternet = false;
        StartCoroutine(WaitForConnection(internetConnectingWaitTime));
    }

    public void OpenShopScreen()
    {
        // Skips the transition when the shop is already showing; otherwise previousScreen would
        // become the shop itself and CloseShopScreen would go nowhere.
        if (currentScreen != shopPanel.gameObject)
        {
            CloseSettingsPanel();
            StartCoroutine(ScreenTransition(currentScreen, shopPanel.gameObject, .5f));
            Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Shop Button Click", "Shop Button Click", 1);
        }
    }

    public void CloseSettingsPanel()
    {
        mainScreen.GetComponent<MainScreenUIManager>().CloseSettingsPanel();
    }

    public void CloseShopScreen()
    {
        // Returns to whichever screen the last transition left, which is the screen the shop was
        // opened from when no other transition ran in between.
        StartCoroutine(ScreenTransition(shopPanel.gameObject, previousScreen, .5f));
    }

    public void OpenMainScreenTest()
    {
        StartCoroutine(ScreenTransition(currentScreen, mainScreen, .5f));
    }

    public void OpenTargetScreen(GameObject current = null, GameObject target = null)
    {
        StartCoroutine(ScreenTransition(current, target, .5f));
    }

    public void OpenPowerUpgradePanel()
    {
        powerUpgradesPanel.SetPreviousScreen(mainScreen);
        StartCoroutine(ScreenTransition(mainScreen, powerUpgradesPanel.gameObject, .5f));
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Upgrade Button Click", "Upgrade Button Click", 1);
    }



    public void CloseAllPanels()
    {
        mainScreen.SetActive(false);
        characterSelectionScreen.SetActive(false);
        playerEditingScreen.SetActive(false);
        loadingScreen.HideLoadingScreen();
        backgroundCanvas.SetActive(false);
    }

    public void OpenGameOverPanel()
    {
        gameOverPanel.Initialize();
        gamePlayMutliplayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the menu after gameplay. It hides the loading screen, re-enables the canvas cameras
    /// and menu visuals, and sets currentScreen to the main screen or, when wantToLoadMainScreen is
    /// false, to the power upgrades panel without activating that panel here.
    /// </summary>
    public void ResetGame()
    {
        loadingScreen.HideLoadingScreen();
        ActivateCanvasCameras();
        if (wantToLoadMainScreen)
        {
            mainScreen.SetActive(true);
            currentScreen = mainScreen;
            // Calls OpenThisScreen on the main screen's IScreenTransition component, passing 1 as
            // the animation time.
            GetScreenTransitionReference(mainScreen).OpenThisScreen(1);
        }
        else
        {
            currentScreen = powerUpgradesPanel.gameObject;
        }
        mainScreenPlayer.SetActive(true);
        topPanel.gameObject.SetActive(true);
        backgroundCanvas.SetActive(true);
        gamePlayMutliplayer.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(false);
        // previousScreen is reset to the main screen whichever branch ran.
        previousScreen = mainScreen;
        wantToLoadMainScreen = false;
    }

    public void LoadGamePlay()
    {
        // The player count is copied before scene 1 loads, so it is still available once the load
        // has finished.
        GlobalProperties.totalPlayers = PlayerManager.instance.playerCount;
        StartCoroutine(SceneLoader(1));
        UIManager2.instance.currentScreen = UIScreens.GameplayScreen;
    }

    public void LoadNetworkGamePlay()
    {
        GlobalProperties.totalPlayers = PlayerManager.instance.playerCount;
        mainScreen.SetActive(false);
        StartCoroutine(SceneLoader(1));
        UIManager2.instance.currentScreen = UIScreens.GameplayScreen;
    }

    public void ResetGamePlay()
    {
        UIManager2.instance.currentScreen = UIScreens.MainScreen;
        StartCoroutine(SceneLoader(2));
    }

    public void SkipGameplayAndGOTOMainMenu()
    {
        UIManager2.instance.currentScreen = UIScreens.MainScreen;
        // Restores the normal time scale before leaving gameplay; the fades in ScreenTransition
        // advance by scaled deltaTime and would not progress at a time scale of 0.
        Time.timeScale = 1;
        wantToLoadMainScreen = true;
        StartCoroutine(SceneLoader(2));
    }


    public void OnGemsPlusClick()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Gems+ Button Click", "Gems+ Button Click", 1);
    }

    public void OnCoinsPlusClick()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Coins+ Button Click", "Coins+ Button Click", 1);
    }

    public void ReCheckInternetConnetcion()
    {
        // Stores the coroutine handle in internetChecking so that checkInternetConnection can stop
        // itself on timeout.
        internetChecking = StartCoroutine(checkInternetConnection(internetConnectingWaitTime, OnConnectionSuccess, OnConnectionFail));
    }

    IScreenTransition GetScreenTransitionReference(GameObject ob)
    {
        // Looks the component up by interface type; the result is null when the object has no
        // IScreenTransition component.
        return ob.GetComponent(typeof(IScreenTransition)) as IScreenTransition;
    }

    private void CloseOtherPanels()
    {
        mainScreen.SetActive(false);
        characterSelectionScreen.SetActive(false);
    }

    void HandleAndroidBackButton()
    {
        // Escape is the Android back key, and it is ignored during a fade. Only the player and
        // character selection screens have back targets; every other screen ignores the key.
        if (Input.GetKeyDown(KeyCode.Escape) && !isScreenTransitioning)
        {
            switch (UIManager2.instance.currentScreen)
            {
                case UIScreens.PlayerScreen:
                    OpenMainScreenTest();
                    SoundManager.soundInstance.PlayPrevClick();
                    break;
                case UIScreens.CharacterSelectionScreen:
                    OpenPlayerEditingScreen();
                    SoundManager.soundInstance.PlayPrevClick();
                    break;
            }
        }
    }

    void Awake()
    {
        // The static instance is set in Awake so that other components can reach it from their
        // Start methods; both screen trackers begin on the main screen.
        instance = this;
        currentScreen = mainScreen;
        previousScreen = mainScreen;
    }

    IEnumerator PerformScreenTransition(GameObject fromScreen, GameObject toScreen, float animationTime)
    {
        // FadderImage runs the fade, and the screens swap just past its midpoint: with 0.5 s they
        // swap after 0.35 s. Unlike ScreenTransition, this updates neither the screen trackers nor
        // isScreenTransitioning.
        FadderImage.instance.PerformFaddingEffect(animationTime);
        yield return new WaitForSeconds((animationTime / 2) + 0.1f);
        toScreen.SetActive(true);
        fromScreen.SetActive(false);
        yield return 0;
    }

    IEnumerator ScreenTransition(GameObject fromScreen, GameObject toScreen, float animationTime = .5f)
    {
        // Each half of the fade lasts animationTime / 2. With 0.5 s, i grows by deltaTime / 0.25
        // each frame, so the image reaches full black after about 0.25 s and takes the same time
        // to clear again.
        isScreenTransitioning = true;
        FadderImage.instance.faddingImage.enabled = true;
        float i = 0;
        while (i < 1)
        {
            i += Time.deltaTime / (animationTime / 2);
            FadderImage.instance.faddingImage.color = new Color(0, 0, 0, Mathf.Lerp(0, 1, i));
            yield return 0;
        }
        // The screens are swapped while the fader is fully black, so the switch itself is never
        // seen.
        fromScreen.SetActive(false);
        toScreen.SetActive(true);
        currentScreen = toScreen;
        // The 3D player model shows only on the main screen, and only when its mini game object is
        // inactive; every other target hides it.
        if (currentScreen == mainScreen)
        {
            if (!mainScreen.GetComponent<MainScreenUIManager>().miniGame.activeSelf)
            {
                mainScreenPlayer.SetActive(true);
            }
        }
        else
        {
            mainScreenPlayer.SetActive(false);
        }
        previousScreen = fromScreen;
        i = 0;
        while (i < 1)
        {
            i += Time.deltaTime / (animationTime / 2);
            FadderImage.instance.faddingImage.color = new Color(0, 0, 0, Mathf.Lerp(1, 0, i));
            yield return 0;
        }
        FadderImage.instance.faddingImage.enabled = false;
        isScreenTransitioning = false;
    }

    IEnumerator SceneLoader(int id)
    {
        // Yielding the AsyncOperation resumes once the level has loaded; one more second then
        // passes before onSceneLoad listeners are called.
        Debug.LogWarning("******************************SCENE LOADER*********************");
        AsyncOperation asy = null;
        loadingScreen.ShowLoadingScreen();
        asy = Application.LoadLevelAsync(id);
        yield return asy;

        yield return new WaitForSeconds(1);

        if (onSceneLoad != null)
        {
            onSceneLoad(id);
        }

        // StartCoroutine runs StopTheLoading up to its first yield at once, so players are created
        // and the gameplay panel is shown before the loading screen is hidden below. Loads of
        // scene 2 skip this step.
        if (GlobalProperties.isMultiplayer || GlobalProperties.isResumingGame || GlobalProperties.isFakeMultiplayer)
        {
            if (id != 2)
            {
                StartCoroutine(StopTheLoading());
            }
        }

        loadingScreen.HideLoadingScreen();
        // The game state is set to DiceMode after every load, including the loads of scene 2.
        GameManager.Instance.gameState = GameStatus.DiceMode;
    }

    IEnumerator StopTheLoading()
    {
        // Players are created before the gameplay panel opens and before MultiPlayerManager raises
        // the scene-loaded notification.
        CreatePlayer();
        instance.gamePlayMutliplayer.gameObject.SetActive(true);
        instance.CloseAllPanels();
        MultiPlayerManager.RaiseOnGammePlaySceneLoaded();
        yield return 0;
    }

    void OnConnectionSuccess()
    {
        isConnectedToInternet = true;
    }

    void OnConnectionFail()
    {
        isConnectedToInternet = false;
    }

    /// <summary>
    /// Treats any downloaded bytes from a fetch of a well-known site as connectivity. It retries
    /// until roughly `time` seconds have passed.
    /// </summary>
    IEnumerator checkInternetConnection(float time, System.Action succeess, System.Action fail)
    {
        WWW www = new WWW(URLConstants.InternetCheckURL);
        float i = 0.0f;
        // rate turns elapsed seconds into a fraction of the allowed time: with 5 s, rate is 0.2
        // and i reaches 1 after 5 s.
        float rate = 1 / time;
        // The loader message appears only after the first request finishes; if that request got
        // data, the loop is skipped and the view is hidden at once.
        yield return www;
        loaderView.ShowView("Connecting to Internet....");
        float startTime = Time.realtimeSinceStartup;
        // Each pass issues a fresh request and waits for it; any downloaded byte counts as being
        // connected.
        while (www.bytesDownloaded == 0)
        {
            www = new WWW(URLConstants.InternetCheckURL);
            i = rate * (Time.realtimeSinceStartup - startTime);
            if (i >= 1)
            {
                panelInternetConnectionError.ShowView();
                loaderView.HideView();
                fail();
                // Stops this routine through the handle saved by ReCheckInternetConnetcion.
                StopCoroutine(internetChecking);
            }
            yield return www;
            if (www.bytesDownloaded >= 1) // Done
            {
                succeess();
                instance.loaderView.HideView();
            }
        }
        if (www.bytesDownloaded >= 1) // Done
        {
            succeess();
            instance.loaderView.HideView();
        }
    }

    IEnumerator WaitForConnection(float time)
    {
        // Polls once per frame until the flag turns true, then opens room selection.
        while (!isConnectedToInternet)
        {
            yield return 0;
        }
        OpenRoomSelectionScreen();
    }

    void CreatePlayer()
    {
        Debug.LogWarning("==============> CREATE PLAYER");
        // Fake multiplayer takes priority over every other mode. An AI game is created only when a
        // saved, non-multiplayer state marked as AI is being resumed; otherwise
        // GlobalProperties.totalPlayers, set before the load, decides how many players are
        // created.
        if (GlobalProperties.isFakeMultiplayer)
        {
            GameManager.Instance.CreateFakePlayer();
        }
        else if (GlobalProperties.resumingGameState != null && GlobalProperties.resumingGameState.isAi == true && GlobalProperties.isMultiplayer == false)
        {
            GameManager.Instance.CreateAI();
        }
        else
        {
            GameManager.Instance.CreatePlayers(GlobalProperties.totalPlayers);
        }
    }
}
