/*
 * Runs the main menu screen. It slides the menu, the button panel and the player-selection,
 * mini-games, upgrade and settings panels in and out with coroutines. It copies slider values into
 * DataManager volumes, logs analytics events for button presses, and rebuilds local player configs
 * from a saved game so that game can be resumed. Awake caches each panel's editor-placed anchored
 * position, and every slide is an offset from those cached positions.
 * UIManager2.instance.currentScreen is the shared state that decides what Escape does and which
 * transition OpenSettingsPanel plays.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using JsonFx.Json;

/// <summary>
/// Meets IScreenTransition through OpenThisScreen and CloseThisScreen, which slide menuPanel in
/// from the right and back out again.
/// </summary>
public class MainScreenUIManager : MonoBehaviour, IScreenTransition {
    
    public AnimationCurve animationCurve;
    /// <summary>
    /// Every slide coroutine evaluates this curve with progress from 0 to 1 to get the lerp factor.
    /// Vector2.Lerp clamps that factor, so curve values above 1 or below 0 cannot push a panel past
    /// its endpoints.
    /// </summary>
    public AnimationCurve screenAnimationCurve;
    /// <summary>
    /// Awake turns this into rate = 1 / animationTime. The slide coroutines each take their own
    /// duration argument instead, usually 0.3 seconds.
    /// </summary>
    public float animationTime;
    public RectTransform menuPanel;
    public RectTransform mainScreenButtonPanel;
    public RectTransform playerSelectionPanel;
    public RectTransform miniGamesPanel;
    public RectTransform upgradeSelectionPanel;
    public RectTransform settingsSelectionPanel;
    public GameObject backgroundCanvas; 
    public Slider musicSlider;
    public Slider soundSlider;

    public GameObject quitBox;
    public GameObject miniGame;
    public Text levelNumberLable;
    public Image levelProgressImage;
    public NextPowerInstruction nextPowerHelper;
    public Toggle[] playerSelectionGroup;

    private Vector3 defaulScale = new Vector3(1f, 1f, 1f);
    private Vector3 maxScale = new Vector3(1.1f, 1.1f, 1.1f);
    private float rate;
    private float animationValue;
    /// <summary>
    /// These rest positions are captured once in Awake from the editor layout. Off-screen positions
    /// are derived from them by fixed offsets: 1000 units right for the menu, 1500 right for the
    /// button panel, and 1000 down for the sub-panels.
    /// </summary>
    private Vector2 initialPositionOfMenuOPanel;
    private Vector2 initialPositionOfButtonsPanel;
    private Vector2 inititalPositionOfPlayerSelectionPanel;
    private Vector2 inititalPositionOfMiniGamesPanel;
    private Vector2 inititalPositionOfUpgradePanel;
    private Vector2 inititalPositionOfSettingsPanel;
    /// <summary>
    /// Flipped on every call to OnShowOrHideCurrentMissions. It decides whether the next call
    /// passes 1 or -1 to the mission coroutine.
    /// </summary>
    private bool isMissionOpen = false;
    private int selectedPlayer = 0;

    /// <summary>
    /// The GameObject is activated before the coroutine starts, because Unity cannot start a
    /// coroutine on an inactive object. Activation also runs OnEnable, which resets the button
    /// panel before the slide-in begins.
    /// </summary>
    public void OpenThisScreen(float animationTime){
         gameObject.SetActive (true);
        StartCoroutine(OpenMainScreenAnimation(animationTime));    
    }
    /// <summary>
    /// Closes the this screen. need animation time for waiting for animation finish
    /// </summary>
    /// <param name="animationTime">Animation time.</param>
    public void CloseThisScreen(float animationTime){
         // The object is deactivated only at the end of CloseMainScreenAnimation. Until then the
         // screen stays visible and its Update keeps handling Escape during the slide-out.
         StartCoroutine(CloseMainScreenAnimation(animationTime));    
    }

    /// <summary>
    /// The two global flags are always set to opposite values. A toggle that is on enables chest
    /// generation and turns tower mode off.
    /// </summary>
    public void OnTogglePowerChest(bool isOn){
        Debug.Log("PowerMode : " + isOn);
        GlobalProperties.wantToGenerateChest = isOn;
        GlobalProperties.isTowerMode = !isOn;
    }

    public void OnToggleTowerMode(bool isOn){
    }

    public void OnRateUs(){
        MainUIManager.instance.rateUsView.OnRate ();
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "RateUs Button Click", "RateUs Button Click", 1);
    }

    public void OnPlayWithFriends()
	{
        MainUIManager.instance.panelPlayWithfriend.gameObject.SetActive (true);
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Play With Friends Button Click", "Play With Friends Button Click", 1);
	}

    /// <summary>
    /// Start registers this method as a DataManager level observer. Progress is treated as a
    /// percentage, so 45 gives a fillAmount of 0.45.
    /// </summary>
    public void SetLevelData(CurrentLevelIndicator level){
        levelNumberLable.text = level.currentLevelNumber.ToString();
        levelProgressImage.fillAmount = level.currentLevelProgress / 100f;
    }

    public void OnChangeMusicValue(){
        DataManager.Instance.musicVolume = musicSlider.value;
		// Any slider change also starts MenuMusic if it is not already playing, so adjusting music
		// volume brings the menu track back.
		if(!AudioController.IsPlaying("MenuMusic")) {
			AudioController.PlayMusic("MenuMusic");
		}
    }

    public void OnChangeSoundValue(){
        DataManager.Instance.sfxVolume = soundSlider.value;
    }

    /// <summary>
    /// Runs once from Start and pushes the stored volumes into the sliders.
    /// </summary>
    void initializeSettings(){
        musicSlider.value =  DataManager.Instance.musicVolume;
        soundSlider.value =  DataManager.Instance.sfxVolume;
        // Writing the slider values back stores them after the Slider has clamped them to its
        // range. For example, a stored 1.5 on a slider with a maximum of 1 is saved as 1.
        DataManager.Instance.musicVolume = musicSlider.value;
        DataManager.Instance.sfxVolume = soundSlider.value;
    }

    public void CloseBackground(){
        backgroundCanvas.SetActive(false);
    }

    public void OpenPlayerSelectionPanel () {
		// Clearing the resume flag means the next game starts fresh even if a resume was chosen
		// earlier. Setting TotalPlayerScreen makes Escape return to the button panel.
		GlobalProperties.isResumingGame = false;
		UIManager2.instance.currentScreen = UIScreens.TotalPlayerScreen;
		Singleton<AnalyticsManager>.Instance.LogScreen("PlayerSelectionScreen");
        StartCoroutine(OpenPlayerSelectionPanelAnimation(0.3f));
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Practice Button Click", "Practice Button Click", 1);
    }

    /// <summary>
    /// currentScreen is left unchanged here, so while this panel is showing, Escape is handled as
    /// it is on the main screen and toggles the quit box.
    /// </summary>
    public void OpenMiniGamesPanel(){
        Singleton<AnalyticsManager>.Instance.LogScreen("MiniGames");
        StartCoroutine(OpenMiniGamesPanelAnimation(0.3f));
    }

    public void OpenMenuButtonPanel () {
        // currentScreen is set before the slide, so a second Escape during the animation already
        // counts as main-screen input.
        UIManager2.instance.currentScreen = UIScreens.MainScreen;
        StartCoroutine(OpenMenuButtonPanelAnimation(0.3f));
        Singleton<AnalyticsManager>.Instance.LogScreen("MainScreen");
    }

    public void CloseMiniGamesPanel () {
        StartCoroutine(CloseMiniGamesPanelAnimation(0.3f));
        Singleton<AnalyticsManager>.Instance.LogScreen("MainScreen");
    }

    /// <summary>
    /// Like the mini-games panel, this does not change currentScreen.
    /// </summary>
    public void OpenUpgradesPanel(){
        StartCoroutine(OpenUpgradesPanelAnimation(0.3f));
        Singleton<AnalyticsManager>.Instance.LogScreen("UpgradeScreen");
    }

    public void CloseUpgradePanel(){
        StartCoroutine(CloseUpgradePanelAnimation(0.3f));		
    }

    /// <summary>
    /// Only counts 1 to 4 log an analytics event. Any other value is still stored in PlayerManager
    /// without logging.
    /// </summary>
    public void SetTotalPlayers(int playerCount){
        switch (playerCount ) {
        case 1:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsPracticeCategory, "One Player Button Click", "One Player Button Click", 1);
            break;
        case 2:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsPracticeCategory, "Two Player Button Click", "Two Player Button Click", 1);
            break;
        case 3:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsPracticeCategory, "Three Player Button Click", "Three Player Button Click", 1);
            break;
        case 4:
                Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsPracticeCategory, "Four Player Button Click", "Four Player Button Click", 1);
            break;
        }

        PlayerManager.instance.playerCount = playerCount;
    }
	
    public void OpenSettingsPanel(){
        // The branch reads currentScreen before it is overwritten below, so the order matters.
        // From player selection, the player panel is swapped for settings because the button panel
        // is already off-screen. When settings is already open, nothing animates, which avoids
        // replaying the slide. Every other case slides the button panel out.
        if(UIManager2.instance.currentScreen == UIScreens.TotalPlayerScreen){
            StartCoroutine(OpenSettingsPanelFromTotalPlayerScreen(0.3f));
        }
		else if(UIManager2.instance.currentScreen != UIScreens.SettingsScreen){
			StartCoroutine(OpenSettingsPanelAnimation(0.3f));
        }
        UIManager2.instance.currentScreen = UIScreens.SettingsScreen;
		Singleton<AnalyticsManager>.Instance.LogScreen("SettingsScreen");
		Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Settings Button Click", "Settings Button Click", 1);
    }

    public void QuitTheGame(){
        Application.Quit();
    }

    public void CancelQuitGame(){
        quitBox.SetActive(false);
    }

    public void RateUs(){
        Application.OpenURL(GlobalProperties.androidAppLink);
    }

    public void CloseSettingsPanel () {
        // The close slide always brings the button panel back from its off-screen spot, even when
        // settings was opened from player selection.
        UIManager2.instance.currentScreen = UIScreens.MainScreen;
        StartCoroutine (CloseSettingsPanelAnimation (0.3f));
        Singleton<AnalyticsManager>.Instance.LogScreen("MainScreen");
    }

	/// <summary>
	/// Deserializes the saved game state from PlayerPrefs and replaces
	/// GlobalProperties.localPlayers with one config per saved player, in saved order. It then
	/// hands the names to the player-name screen and deletes the key, so a save can be resumed only
	/// once.
	/// </summary>
	public void OnResumeGame(){
		GlobalProperties.isResumingGame = true;
		GlobalProperties.resumingGameState = JsonReader.Deserialize<GameStateConfig>(PlayerPrefs.GetString(GlobalProperties.PlayerGameDataKey));
		GlobalProperties.localPlayers = new List<LocalPlayerConfig>();
		int count = 0;
		foreach (var player in GlobalProperties.resumingGameState.players) {
			LocalPlayerConfig localPlayer = new LocalPlayerConfig();
			localPlayer.name = player.playerName;
			localPlayer.selectedPlayerIndex = player.characterReferenceIndex;
			// Postfix increment, so the first saved player gets playerIndex 0, the second gets 1,
			// and so on.
			localPlayer.playerIndex = count++;
			GlobalProperties.localPlayers.Add (localPlayer);
		}
		MainUIManager.instance.playerEditingScreen.GetComponent<PlayerNameScreen> ().AddResumeGamePlayerNames ();
		PlayerPrefs.DeleteKey (GlobalProperties.PlayerGameDataKey);
	}

    public void OnMoreGames(){
        // Opens a fixed store search page in the system browser.
        Application.OpenURL("https://play.google.com/store/search?q=examplestudio&c=apps");
    }

    public void OnShowOrHideCurrentMissions() {
        if (isMissionOpen) {
            // The string overloads are used because StopCoroutine(string) can only stop coroutines
            // that were started by name. Stopping first means a quick double tap restarts the
            // coroutine in the new direction instead of running two at once.
            StopCoroutine("OpenOrCloseMissionPanel");
            StartCoroutine("OpenOrCloseMissionPanel", -1);
        } else {
            StopCoroutine("OpenOrCloseMissionPanel");
            StartCoroutine("OpenOrCloseMissionPanel", 1);
        }

        isMissionOpen = !isMissionOpen;
    }

    /// <summary>
    /// Each call schedules its own delayed activation. Calling it twice within 5 seconds activates
    /// the helper twice, which has no further effect.
    /// </summary>
    public void WaitAndOpenNextPowerUpgradeHelper() {
        StartCoroutine(
            WaitAndExecuteAction(5f, () => {
                nextPowerHelper.gameObject.SetActive(true);
            })
        );
    }

    public void OnMiniGameClicked() {
        Singleton<AnalyticsManager>.Instance.LogEvent(GlobalProperties.analyticsMainMenuCategory, "Mini Game Button Click", "Mini Game Button Click", 1);
    }

    /// <summary>
    /// Must run before any slide coroutine, because every coroutine lerps from or to the positions
    /// cached here.
    /// </summary>
    void Awake() {
       
        rate = 1f / animationTime;
        initialPositionOfMenuOPanel = menuPanel.anchoredPosition;
        initialPositionOfButtonsPanel = mainScreenButtonPanel.anchoredPosition;
        inititalPositionOfPlayerSelectionPanel = playerSelectionPanel.anchoredPosition;
        inititalPositionOfSettingsPanel = settingsSelectionPanel.anchoredPosition;
    }

    /// <summary>
    /// Runs each time the screen is activated. It resets the animation state, shows the button
    /// panel at rest and hides the player panel, so re-entry always starts from the main buttons.
    /// </summary>
    void OnEnable(){
        animationValue = 0;
        SetPlayerAndCameraDepth();
        playerSelectionPanel.gameObject.SetActive(false);
        mainScreenButtonPanel.gameObject.SetActive(true);
        mainScreenButtonPanel.anchoredPosition = initialPositionOfButtonsPanel;
        SoundManager.soundInstance.PlayAsBackGroundMusic();
		Singleton<AnalyticsManager>.Instance.LogScreen("MainMenu");
		if(MainUIManager.instance != null){
		    MainUIManager.instance.ActivateCanvasCameras();
		}

        // If several toggles are on, the last one wins. For example, with index 2 on, playerCount
        // becomes 3. If none is on, playerCount keeps its previous value.
        for (int i = 0;i < playerSelectionGroup.Length; i++ ) {
            if ( playerSelectionGroup[i].isOn) {
                PlayerManager.instance.playerCount = (i + 1);
            }
        }

        // A reconnect is attempted on every enable, but only when a network manager exists and
        // reports it is disconnected.
        if(NodeNetworkManager.Instance != null && !NodeNetworkManager.Instance.IsConnected()){
            NodeNetworkManager.Instance.Connect();
        }
    }

    void Start(){
        // Start runs once per component lifetime, so the level observer is registered once, unlike
        // the work done in OnEnable.
        DataManager.AddCurrentLevelObserver(SetLevelData);
        initializeSettings();
		Singleton<AnalyticsManager>.Instance.LogScreen("MainScreen");
		// This only logs whether a saved game exists. It does not change any UI.
		if(PlayerPrefs.HasKey(GlobalProperties.PlayerGameDataKey)){
			Debug.Log("Resume  Available");
		}else{
			Debug.Log("Resume  Not available");
		}
    }

    void OnDisable() {}

    /// <summary>
    /// The back-key handler runs first. The Escape press toggles the quit box only when no player or
    /// settings panel was open, so a single press never both closes a panel and shows the quit prompt.
    /// </summary>
    void Update(){
        // This is sampled before HandleAndroidBackButton because that call resets currentScreen to
        // MainScreen. Reading it afterwards would let the same press that closed a panel also open
        // the quit box.
        bool wasOnSubPanel = UIManager2.instance.currentScreen == UIScreens.TotalPlayerScreen || UIManager2.instance.currentScreen == UIScreens.SettingsScreen;
        HandleAndroidBackButton();
        if(!wasOnSubPanel && Input.GetKeyDown(KeyCode.Escape)) {
            // Escape on the main screen toggles the quit box: it closes the box if it is open and
            // opens it otherwise.
            if ( quitBox.activeSelf ) {
                CancelQuitGame();
            } else {
                quitBox.SetActive( true );
            }
        }
    }

    private void SetPlayerAndCameraDepth() {
    }

    private void HandleAndroidBackButton(){
        if(Input.GetKeyDown(KeyCode.Escape)){
            // Only the player-selection and settings screens react here. Every other screen value
            // falls through, and Escape is left to Update's quit-box logic.
            switch(UIManager2.instance.currentScreen){
    			case UIScreens.TotalPlayerScreen:
                    OpenMenuButtonPanel();
                    SoundManager.soundInstance.PlayPrevClick();
                    break;
                case UIScreens.SettingsScreen:
                    CloseSettingsPanel();
                    SoundManager.soundInstance.PlayPrevClick();
                    break; 
    		}
        }
    }

    /// <summary>
    /// At 0.3 seconds, rate is about 3.33. At 60 fps, i grows by about 0.056 per frame, so the
    /// slide takes about 18 frames. On the last frame i can pass 1, and Lerp clamps the result to
    /// the rest position.
    /// </summary>
    private IEnumerator OpenMainScreenAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 startPositionOfMenu = initialPositionOfMenuOPanel + new Vector2(1000f, 0f);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            menuPanel.anchoredPosition = Vector2.Lerp(startPositionOfMenu, initialPositionOfMenuOPanel, screenAnimationCurve.Evaluate(i));
            // yield return 0 waits exactly one frame, so progress follows frame time through
            // Time.deltaTime.
            yield return 0;
        }
    }

    private IEnumerator CloseMainScreenAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 toPositionOfMenu = initialPositionOfMenuOPanel + new Vector2(1000f, 0f);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            menuPanel.anchoredPosition = Vector2.Lerp(initialPositionOfMenuOPanel,toPositionOfMenu, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }   
        // Deactivation happens only after the slide finishes. A caller that needs the screen gone
        // must wait animationTime.
        gameObject.SetActive (false);
    }

    /// <summary>
    /// Slides the button panel 1500 units right while the player panel rises from 1000 units below
    /// to its rest position, both on the same curve value.
    /// </summary>
    private IEnumerator OpenPlayerSelectionPanelAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 fromPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel + new Vector2(0f,-1000f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel;
        // The panel is activated before the loop because OnEnable hides it. The panel would
        // otherwise move while invisible.
        playerSelectionPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(initialPositionOfButtonsPanel,toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            playerSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfPlayerSelectionPanel, toPositionOfPlayerSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Follows the same pattern as the player-selection slide, with the mini-games panel rising
    /// from 1000 units below its cached rest position.
    /// </summary>
    private IEnumerator OpenMiniGamesPanelAnimation(float animationTime) {
        float i = 0f;
        float rate = 1f / animationTime;
        Vector2 fromPositionOfPlayerSelectionPanel = inititalPositionOfMiniGamesPanel + new Vector2(0f, -1000f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfPlayerSelectionPanel = inititalPositionOfMiniGamesPanel;
        miniGamesPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(initialPositionOfButtonsPanel, toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            miniGamesPanel.anchoredPosition = Vector2.Lerp(fromPositionOfPlayerSelectionPanel, toPositionOfPlayerSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Reverses the player-selection slide: the button panel returns from 1500 units right while
    /// the player panel drops 1000 units. The player panel is then hidden at the end.
    /// </summary>
    private IEnumerator OpenMenuButtonPanelAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 fromPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel;
        Vector2 fromPositionOfButtonPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel;
        Vector2 toPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel - new Vector2(0f, 1000f);
        playerSelectionPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(fromPositionOfButtonPanel, toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            playerSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfPlayerSelectionPanel, toPositionOfPlayerSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
        playerSelectionPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses the mini-games slide and hides the panel only after it has moved down.
    /// </summary>
    private IEnumerator CloseMiniGamesPanelAnimation(float animationTime) {
        float i = 0f;
        float rate = 1f / animationTime;
        Vector2 fromPositionOfPlayerSelectionPanel = inititalPositionOfMiniGamesPanel;
        Vector2 fromPositionOfButtonPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel;
        Vector2 toPositionOfPlayerSelectionPanel = inititalPositionOfMiniGamesPanel - new Vector2(0f, 1000f);
        miniGamesPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(fromPositionOfButtonPanel, toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            miniGamesPanel.anchoredPosition = Vector2.Lerp(fromPositionOfPlayerSelectionPanel, toPositionOfPlayerSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
        miniGamesPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// The upgrade panel rises from 1000 units below its cached rest position while the buttons
    /// slide out to the right.
    /// </summary>
    private IEnumerator OpenUpgradesPanelAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 formPositionOfButtons = initialPositionOfButtonsPanel;
        Vector2 fromPositionOfUpgradesPanel = inititalPositionOfUpgradePanel + new Vector2(0f,-1000f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfUpgradesPanel = inititalPositionOfUpgradePanel;
        upgradeSelectionPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(formPositionOfButtons,toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            upgradeSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfUpgradesPanel, toPositionOfUpgradesPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// The panel is not activated here because it is expected to be showing already. It is hidden
    /// after it has dropped away.
    /// </summary>
    private IEnumerator CloseUpgradePanelAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 fromPositionOfUpgradesPanel = inititalPositionOfUpgradePanel;
        Vector2 fromPositionOfButtonPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel;
        Vector2 toPositionOfUpgradesSelectionPanel = inititalPositionOfUpgradePanel - new Vector2(0f,1000f);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(fromPositionOfButtonPanel,toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            upgradeSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfUpgradesPanel, toPositionOfUpgradesSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
        upgradeSelectionPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Used when settings opens from the main buttons: the buttons slide right as the settings
    /// panel rises.
    /// </summary>
    private IEnumerator OpenSettingsPanelAnimation (float animationTime) {
        float i = 0f; 
        float rate = 1f / animationTime;
        Vector2 formPositionOfButtons = initialPositionOfButtonsPanel;
        Vector2 fromPositionOfUpgradesPanel = inititalPositionOfSettingsPanel + new Vector2(0f,-1000f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfUpgradesPanel = inititalPositionOfSettingsPanel;
        settingsSelectionPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(formPositionOfButtons,toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            settingsSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfUpgradesPanel, toPositionOfUpgradesPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// The button panel is not moved because the player-selection slide already left it off-screen.
    /// Only the player panel drops while settings rises, and the player panel is hidden at the end.
    /// </summary>
    private IEnumerator OpenSettingsPanelFromTotalPlayerScreen (float animationTime) {
        float i = 0f; 
        float rate = 1f / animationTime;
        Vector2 fromPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel;
        Vector2 fromPositionOfUpgradesPanel = inititalPositionOfSettingsPanel + new Vector2(0f,-1000f);
        Vector2 toPositionOfUpgradesPanel = inititalPositionOfSettingsPanel;
        Vector2 toPositionOfPlayerSelectionPanel = inititalPositionOfPlayerSelectionPanel - new Vector2(0f, 1000f);
        settingsSelectionPanel.gameObject.SetActive(true);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            settingsSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfUpgradesPanel, toPositionOfUpgradesPanel, screenAnimationCurve.Evaluate(i));
            playerSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfPlayerSelectionPanel, toPositionOfPlayerSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
        playerSelectionPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Always slides the button panel back in from 1500 units right, whichever screen settings was
    /// opened from.
    /// </summary>
    private IEnumerator CloseSettingsPanelAnimation (float animationTime) {
        float  i = 0f; 
        float rate = 1f / animationTime;
        Vector2 fromPositionOfUpgradesPanel = inititalPositionOfSettingsPanel;
        Vector2 fromPositionOfButtonPanel = initialPositionOfButtonsPanel + new Vector2(1500f, 0f);
        Vector2 toPositionOfButtonsPanel = initialPositionOfButtonsPanel;
        Vector2 toPositionOfUpgradesSelectionPanel = inititalPositionOfSettingsPanel - new Vector2(0f, 1000f);
        while (i < 1f) {
            i += Time.deltaTime * rate;
            mainScreenButtonPanel.anchoredPosition = Vector2.Lerp(fromPositionOfButtonPanel, toPositionOfButtonsPanel, screenAnimationCurve.Evaluate(i));
            settingsSelectionPanel.anchoredPosition = Vector2.Lerp(fromPositionOfUpgradesPanel, toPositionOfUpgradesSelectionPanel, screenAnimationCurve.Evaluate(i));
            yield return 0;
        }
        settingsSelectionPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Progress i grows at 2 per second, so this finishes after about half a second. The caller
    /// passes 1 when opening and -1 when closing.
    /// </summary>
    private IEnumerator OpenOrCloseMissionPanel(int direction) {
        float i = 0f;
        float rate = 2f;
        while (i < 1f) {
            i += Time.deltaTime * rate;
            yield return 0;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time. If the GameObject is deactivated before the wait ends,
    /// Unity stops the coroutine and the action never runs.
    /// </summary>
    private IEnumerator WaitAndExecuteAction(float time, Action axn) {
        yield return new WaitForSeconds(time);
        axn();
    }
}
