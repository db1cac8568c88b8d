// The UIRoot prefab that the Initializer instantiates: MainUIManager with the menu's screens and
// panels, and the match's HUD. Screens that the code shows with SetActive(true) start hidden.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the UIRoot template in code. MainUIManager sits on the root, together with
    /// UIManager2, the fader, the menu screens and the menu camera, and then the economy, match and
    /// online builders add their screens to the same root and the same manager.
    /// </summary>
    public static class UIRoot
    {
        /// <summary>
        /// This is one linear curve from (0,0) to (1,1). AnimationCurve is a class, so every curve
        /// field set from it holds the same instance, and a change to its keys through any one
        /// component shows in all of them.
        /// </summary>
        static readonly AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);

        /// <summary>
        /// The lambda runs when SceneKit.Prefab builds the template. MainScreen must run before
        /// Login, which parents the player selection under the main screen. mainCanvas must exist
        /// before Login, which puts the login view on it.
        /// </summary>
        public static GameObject Prefab()
        {
            return SceneKit.Prefab("UIRoot", root =>
            {
                Transform r = root.transform;
                MainUIManager ui = root.AddComponent<MainUIManager>();
                // MainUIManager and DoNotDestroy sit on the root object itself, not on a child.
                root.AddComponent<DoNotDestroy>();
                BuildShared(r);

                // The canvases and PlayerModel come from Make, so they carry a plain Transform and
                // no RectTransform. mainScreenPlayer is a child of playerModel.
                ui.mainCanvas = SceneKit.Make("MainCanvas", r);
                ui.canvas3D = SceneKit.Make("Canvas3D", r);
                ui.backgroundCanvas = SceneKit.Make("BackgroundCanvas", r);
                ui.canvasCameras = SceneKit.Make("CanvasCameras", r);
                ui.playerModel = SceneKit.Make("PlayerModel", r);
                ui.mainScreenPlayer = SceneKit.Make("MainScreenPlayer", ui.playerModel.transform);

                // The main canvas holds the login view; the main screen stands beside it, as the room
                // selection fades the canvas out for good and ResetGame brings back the main screen.
                MainScreenUIManager main = MainScreen(ui);
                // The login view goes under mainCanvas, while Login also places the character
                // carousel under the main screen.
                Login(ui.mainCanvas.transform, main);
                // Each of these four screens is built active by its builder and hidden here, so
                // only the screen object starts inactive and its children keep their own state.
                // The first two fields store GameObjects; loadingScreen and loaderView store the
                // components.
                ui.characterSelectionScreen = SceneKit.Hidden(CharacterScreen(r)).gameObject;
                ui.playerEditingScreen = SceneKit.Hidden(PlayerNames(r)).gameObject;
                ui.loadingScreen = SceneKit.Hidden(Loading(r));
                ui.loaderView = SceneKit.Hidden(Loader(r));
                // Unlike its neighbours, the message view is not wrapped in Hidden here.
                ui.messageView = Message(r);
                ui.rateUsView = SceneKit.Hidden(SceneKit.UI<RateUsBox>("RateUsBox", r));
                // The connection-error view starts hidden. Its text is a child of it, and Curves
                // gives it the same loader setup as LoaderView.
                ui.panelInternetConnectionError = SceneKit.Hidden(SceneKit.UI<InternetConnectionError>("InternetConnectionError", r));
                ui.panelInternetConnectionError.loadingText = SceneKit.UI<Text>("ConnectionText", ui.panelInternetConnectionError.transform);
                Curves(ui.panelInternetConnectionError);
                // The top bar is left active, so it shows with the root.
                ui.topPanel = TopBar(r);
                ui.panelPlayerProfile = SceneKit.Hidden(Profile(r));
                // CharacterPurchase is made with Make, so it has a plain Transform rather than a
                // RectTransform, and it starts hidden.
                ui.characterPurchase = SceneKit.Hidden(SceneKit.Make<CharacterPurchase>("CharacterPurchase", r));
                // MenuCamera returns nothing. The camera, its controller and the three choice
                // lists exist only in the hierarchy under r.
                MenuCamera(r);

                // The three remaining builders run last. Each gets the root and the same ui, after
                // every field above has been set.
                EconomyScreens.Build(root.transform, ui);
                MatchHud.Build(root.transform, ui);
                OnlineScreens.Build(root.transform, ui);
            });
        }

        // UIManager2 with the pause screen, and the fader over the whole interface.
        static void BuildShared(Transform r)
        {
            // UIManager2 is a plain object. Its pause screen is a hidden sibling under r, not its
            // child. The cast to RectTransform cannot fail, because SceneKit.UI creates the object
            // with a RectTransform. The manager keeps the pause screen's GameObject.
            UIManager2 manager = SceneKit.Make<UIManager2>("UIManager2", r);
            manager.diceRollCurve = Curve;
            PauseGameScreen pause = SceneKit.Hidden(SceneKit.UI<PauseGameScreen>("PauseGameScreen", r));
            pause.thisPanel = (RectTransform)pause.transform;
            manager.pauseGameScreen = pause.gameObject;

            // The settings view in the pause screen, where a match reaches it: its sliders, and the
            // dice control toggles of group 1 (swipe on, as GameManager.shake starts).
            SettingsView view = SceneKit.UI<SettingsView>("SettingsView", pause.transform);
            // The three sliders come from Make, so they have plain Transforms, and they start
            // active inside the hidden pause screen.
            view.musicSlider = SceneKit.Make<UISlider>("MusicUISlider", view.transform);
            view.sfxSlider = SceneKit.Make<UISlider>("SfxUISlider", view.transform);
            view.fxSpeedSlider = SceneKit.Make<UISlider>("FxSpeedUISlider", view.transform);
            // The two toggles share group 1 and report changes by method name to the view's
            // OnToggleDiceControll. value is true only for "Toggle - Swipe", so exactly one starts
            // on. The names contain spaces, so a host command must quote them. It reaches them
            // only while the pause screen shows, since GameObject.Find skips inactive objects.
            foreach (string name in new[] { "Toggle - Shake", "Toggle - Swipe" })
            {
                UIToggle toggle = SceneKit.Make<UIToggle>(name, view.transform);
                toggle.group = 1;
                toggle.value = name == "Toggle - Swipe";
                toggle.onChangeTarget = view;
                toggle.onChangeMethod = "OnToggleDiceControll";
            }

            FadderImage fadder = SceneKit.UI<FadderImage>("Fadder", r);
            fadder.animationCurve = Curve;
            // The fader's Image is added to the fader's own object and starts disabled, so it
            // draws nothing until it is turned on.
            fadder.faddingImage = fadder.gameObject.AddComponent<Image>();
            fadder.faddingImage.enabled = false;
        }

        static MainScreenUIManager MainScreen(MainUIManager ui)
        {
            // The main screen is made a child of ui.transform, which is the root, and is stored in
            // ui.mainScreen as a GameObject. The component is returned so that Login can use it.
            MainScreenUIManager main = SceneKit.UI<MainScreenUIManager>("MainScreen", ui.transform);
            Transform m = main.transform;
            ui.mainScreen = main.gameObject;
            // One chained assignment puts the shared Curve in both of the main screen's curve
            // fields.
            main.animationCurve = main.screenAnimationCurve = Curve;
            main.animationTime = 0.3f;
            main.backgroundCanvas = ui.backgroundCanvas;
            main.menuPanel = SceneKit.UI<RectTransform>("MenuPanel", m);
            main.mainScreenButtonPanel = SceneKit.UI<RectTransform>("ButtonPanel", m);
            main.playerSelectionPanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("PlayerCountPanel", m));
            // This creates four toggles, named 1PlayersToggle to 4PlayersToggle for i from 0 to 3,
            // under the hidden player-count panel. Only index 0 starts on.
            main.playerSelectionGroup = new Toggle[4];
            for (int i = 0; i < 4; i++)
                main.playerSelectionGroup[i] = SceneKit.UI<Toggle>((i + 1) + "PlayersToggle", main.playerSelectionPanel);
            main.playerSelectionGroup[0].isOn = true;
            main.miniGamesPanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("MiniGamesPanel", m));
            main.upgradeSelectionPanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("UpgradesMenuPanel", m));

            // The settings panel: the menu's volume sliders, and the settings panel view's scrollbars.
            SettingPanelView settings = SceneKit.Hidden(SceneKit.UI<SettingPanelView>("SettingsPanel", m));
            main.settingsSelectionPanel = (RectTransform)settings.transform;
            main.musicSlider = SceneKit.UI<Slider>("MusicSlider", settings.transform);
            main.soundSlider = SceneKit.UI<Slider>("SoundSlider", settings.transform);
            settings.musicSlider = SceneKit.UI<Scrollbar>("MusicScrollbar", settings.transform);
            settings.soundSlider = SceneKit.UI<Scrollbar>("SoundScrollbar", settings.transform);
            settings.fxSlider = SceneKit.UI<Scrollbar>("FxScrollbar", settings.transform);
            // A PanelSettings component is added to the settings object, and its Login becomes the
            // Facebook button's listener. No field keeps the button.
            SceneKit.UI<Button>("SettingsFacebookButton", settings.transform).onClick.AddListener(settings.gameObject.AddComponent<PanelSettings>().Login);

            main.quitBox = SceneKit.Hidden(SceneKit.UI<QuitBox>("QuitBox", m)).gameObject;
            main.miniGame = SceneKit.Hidden(SceneKit.UI<RectTransform>("MiniGame", m)).gameObject;
            main.levelNumberLable = SceneKit.UI<Text>("LevelNumber", m);
            main.levelProgressImage = SceneKit.UI<Image>("LevelProgress", m);
            // The next-power helper starts hidden, and its image and text are its own children, so
            // they show with it.
            main.nextPowerHelper = SceneKit.Hidden(SceneKit.UI<NextPowerInstruction>("NextPowerHelper", m));
            main.nextPowerHelper.nextPowerImage = SceneKit.UI<Image>("NextPowerImage", main.nextPowerHelper.transform);
            main.nextPowerHelper.nextPowerUpgradeText = SceneKit.UI<Text>("NextPowerText", main.nextPowerHelper.transform);
            return main;
        }

        // The login view over the menu, and the player panel it opens: the character carousel.
        static void Login(Transform canvas, MainScreenUIManager main)
        {
            LoginView login = SceneKit.UI<LoginView>("LoginView", canvas);
            // The guest model is an AnimationHelper object that starts hidden and is given an
            // Animator. The login view keeps it twice: as a GameObject, and through GetComponent
            // as the same AnimationHelper that SceneKit.UI added.
            GameObject guest = SceneKit.Hidden(SceneKit.UI<AnimationHelper>("GuestLoginModel", login.transform)).gameObject;
            guest.AddComponent<Animator>();
            login.guestLoginModel = guest;
            login.guestViewAnimHelper = guest.GetComponent<AnimationHelper>();
            // The guest name input is a child of the hidden guest model, so it hides and shows
            // with it.
            login.input = SceneKit.UI<InputField>("GuestNameInput", guest.transform);

            // PlayerSelection is parented to the main screen, not to the canvas, and left active.
            // login.playerPanel points at its GameObject.
            PlayerSelection players = SceneKit.UI<PlayerSelection>("PlayerSelection", main.transform);
            login.playerPanel = players.gameObject;
            Transform p = players.transform;
            players.motionCurve = players.alphaCurve = players.angularCurve = Curve;
            players.playersParent = SceneKit.Make("PlayersParent", p).transform;
            players.characterPoint = SceneKit.Make("CharacterPoint", p);
            players.characterMiddleAnchor = SceneKit.Make("CharacterMiddleAnchor", p).transform;
            // The anchors get fixed local offsets: the middle anchor at z -100, the left anchor at
            // x -300 and the right anchor at x 300, so the two side anchors are 600 apart.
            players.characterMiddleAnchor.localPosition = new Vector3(0, 0, -100);
            players.leftRightAnchors = new[] { SceneKit.Make("LeftAnchor", p).transform, SceneKit.Make("RightAnchor", p).transform };
            players.leftRightAnchors[0].localPosition = new Vector3(-300, 0, 0);
            players.leftRightAnchors[1].localPosition = new Vector3(300, 0, 0);
            // The selection panel is a hidden CanvasGroup. The character name, the button text and
            // the two text points are its children, so they start hidden with it.
            players.selectionPanel = SceneKit.Hidden(SceneKit.UI<CanvasGroup>("CharacterSelectPanel", p));
            Transform s = players.selectionPanel.transform;
            players.currentCharacterText = SceneKit.UI<Text>("CurrentCharacterName", s);
            players.selectButtonText = SceneKit.UI<Text>("SelectButtonText", s);
            players.leftPoint = SceneKit.Make("LeftTextPoint", s);
            players.rightPoint = SceneKit.Make("RightTextPoint", s);
            // The colours run from opaque white to the same white at alpha 0.
            players.startColor = Color.white;
            players.toColor = new Color(1, 1, 1, 0);
            players.handInstructions = SceneKit.Make("HandInstructions", p);
            players.floorBelowCharacter = SceneKit.Make("FloorBelowCharacter", p);
        }

        // The character list that scrolls in steps of 750, with its cloth choice.
        static CharacterSelectionScreen CharacterScreen(Transform r)
        {
            // The screen is built active, and UIRoot.Prefab hides it. The character name text goes
            // under the top panel, and the pet-and-character text under the bottom panel.
            CharacterSelectionScreen screen = SceneKit.UI<CharacterSelectionScreen>("CharacterSelectionScreen", r);
            Transform c = screen.transform;
            screen.animationCurve = Curve;
            screen.topPanel = SceneKit.UI<RectTransform>("CharacterTopPanel", c);
            screen.bottomPanel = SceneKit.UI<RectTransform>("CharacterBottomPanel", c);
            screen.middleLeftPanel = SceneKit.UI<RectTransform>("CharacterMiddlePanel", c);
            screen.topCharacterPoint = SceneKit.Make("TopCharacterPoint", c).transform;
            screen.bottomCharacterPoint = SceneKit.Make("BottomCharacterPoint", c).transform;
            screen.selectedCharacterPoint = SceneKit.Make("SelectedCharacterPoint", c).transform;
            screen.characterSetPoint = SceneKit.Make("CharacterSetPoint", c).transform;
            screen.characterName = SceneKit.UI<Text>("CharacterName", screen.topPanel);
            screen.petAndCharacterName = SceneKit.UI<Text>("PetAndCharacterName", screen.bottomPanel);
            screen.characterButtons = new[] { SceneKit.UI<Button>("CharacterLeftButton", screen.middleLeftPanel), SceneKit.UI<Button>("CharacterRightButton", screen.middleLeftPanel) };
            screen.charactersList = SceneKit.Make("CharactersList", c).transform;
            // There is one item for each entry of BootScene.CharacterNames, the i-th at y = -750 *
            // i. With three names, the items sit at y 0, -750 and -1500 under charactersList.
            for (int i = 0; i < BootScene.CharacterNames.Length; i++)
            {
                UICharacterConfig item = CharacterModel("CharacterItem" + i, i, screen.charactersList);
                item.transform.localPosition = new Vector3(0, -750f * i, 0);
            }

            // totalNumberOfClothes and the clothes array length are both 3, set separately here.
            // The three Cloth objects are plain children of clothParent.
            CharacterClothChange cloth = SceneKit.UI<CharacterClothChange>("ClothChange", c);
            cloth.clothParent = SceneKit.Make("ClothParent", cloth.transform).transform;
            cloth.averageXPositionForMove = 300;
            cloth.totalNumberOfClothes = 3;
            cloth.characterClothes = new GameObject[3];
            for (int i = 0; i < 3; i++) cloth.characterClothes[i] = SceneKit.Make("Cloth" + i, cloth.clothParent);
            return screen;
        }

        // A character shown in a list: its config, a model and a name bubble.
        static UICharacterConfig CharacterModel(string name, int id, Transform parent)
        {
            // id both indexes BootScene.CharacterNames and becomes characterID, so it must lie
            // inside that array; both callers loop over its length. The Bubble TextMesh starts
            // hidden, and buubleParent and nameTxt point at the same object.
            UICharacterConfig config = SceneKit.Make<UICharacterConfig>(name, parent);
            config.characterName = BootScene.CharacterNames[id];
            config.characterID = id;
            SceneKit.Make<Animator>("Model", config.transform);
            config.buubleParent = SceneKit.Hidden(SceneKit.Make<TextMesh>("Bubble", config.transform)).transform;
            config.nameTxt = config.buubleParent.GetComponent<TextMesh>();
            return config;
        }

        // The players' names and characters for a local match, one panel per player.
        static PlayerNameScreen PlayerNames(Transform r)
        {
            // All six lists start empty and get one entry per player in the loop below, so entry
            // i-1 of each list belongs to player i.
            PlayerNameScreen screen = SceneKit.UI<PlayerNameScreen>("PlayerNameScreen", r);
            Transform n = screen.transform;
            screen.animationCurve = Curve;
            screen.topPanel = SceneKit.UI<RectTransform>("NamesTopPanel", n);
            screen.bottomPanel = SceneKit.UI<RectTransform>("NamesBottomPanel", n);
            screen.middlePanel = SceneKit.UI<RectTransform>("NamesMiddlePanel", n);
            // The character instructions are a hidden child of the screen.
            screen.characterIns = SceneKit.Hidden(SceneKit.UI<RectTransform>("CharacterInstructions", n)).gameObject;
            screen.playerNameInputField = new System.Collections.Generic.List<InputField>();
            screen.playerEditSubPanels = new System.Collections.Generic.List<GameObject>();
            screen.playerEditNameSubPanels = new System.Collections.Generic.List<GameObject>();
            screen.characterPoints = new System.Collections.Generic.List<RectTransform>();
            screen.petPoints = new System.Collections.Generic.List<Transform>();
            screen.nameTexts = new System.Collections.Generic.List<Text>();
            // Each player gets a hidden panel under middlePanel holding the character point, the
            // pet point and the name text. Each player also gets a hidden name panel under
            // bottomPanel holding the name input field.
            for (int i = 1; i <= PlayerManager.MAX_PLAYERS; i++)
            {
                GameObject panel = SceneKit.Hidden(SceneKit.UI<RectTransform>("Player" + i + "Panel", screen.middlePanel)).gameObject;
                PassCharacterInfo point = SceneKit.UI<PassCharacterInfo>("Player" + i + "Character", panel.transform);
                // The character point sits at x = -450 + 300 * i. Player 1 is at -150, player 2 at
                // 150, and each next player 300 further right.
                point.transform.localPosition = new Vector3(-450 + 300 * i, 0, 0);
                screen.playerEditSubPanels.Add(panel);
                // The cast holds because PassCharacterInfo's object was made by SceneKit.UI with a
                // RectTransform.
                screen.characterPoints.Add((RectTransform)point.transform);
                screen.petPoints.Add(SceneKit.Make("Player" + i + "Pet", panel.transform).transform);
                screen.nameTexts.Add(SceneKit.UI<Text>("Player" + i + "CharacterName", panel.transform));
                GameObject namePanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("Player" + i + "NamePanel", screen.bottomPanel)).gameObject;
                screen.playerEditNameSubPanels.Add(namePanel);
                screen.playerNameInputField.Add(SceneKit.UI<InputField>("Player" + i + "Name", namePanel.transform));
            }
            return screen;
        }

        static LoadingScreen Loading(Transform r)
        {
            LoadingScreen loading = SceneKit.UI<LoadingScreen>("LoadingScreen", r);
            // The CanvasGroup sits on the screen's own object. loaderImages is an empty array
            // rather than null. Four curve fields share Curve, including alphaCurve.
            loading.thisPanel = loading.gameObject.AddComponent<CanvasGroup>();
            loading.loadingText = SceneKit.UI<Text>("LoadingText", loading.transform);
            // The cancel button is stored as a GameObject, not as a Button.
            loading.cancelButton = SceneKit.UI<Button>("LoadingCancelButton", loading.transform).gameObject;
            loading.loaderImages = new Image[0];
            loading.alphaCurve = loading.scaleCurve = loading.middleCurve = loading.rotationCurve = Curve;
            return loading;
        }

        static LoaderView Loader(Transform r)
        {
            // The loader matches the loading screen's setup, but without a CanvasGroup or an
            // alphaCurve: it has three shared curves and an empty, non-null loaderImages.
            LoaderView loader = SceneKit.UI<LoaderView>("LoaderView", r);
            loader.loadingText = SceneKit.UI<Text>("LoaderText", loader.transform);
            loader.loaderImages = new Image[0];
            loader.scaleCurve = loader.middleCurve = loader.rotationCurve = Curve;
            return loader;
        }

        static void Curves(InternetConnectionError error)
        {
            // This gives the connection-error view the same loader setup as LoaderView: an empty
            // image array and the shared curve in its three curve fields.
            error.loaderImages = new Image[0];
            error.scaleCurve = error.middleCurve = error.rotationCurve = Curve;
        }

        // The message box starts shown: its Start hides it.
        static MessageView Message(Transform r)
        {
            MessageView message = SceneKit.UI<MessageView>("MessageView", r);
            message.messageText = SceneKit.UI<Text>("MessageText", message.transform);
            message.model = SceneKit.UI<RectTransform>("MessageModel", message.transform).gameObject;
            // AnimationHelper and an Animator are added to the same model object. messageText and
            // model are both direct children of the view.
            message.animHelper = message.model.AddComponent<AnimationHelper>();
            message.model.AddComponent<Animator>();
            return message;
        }

        // The top bar: the player's name, picture, coins, gems and trophies.
        static PanelTopBar TopBar(Transform r)
        {
            // The name and picture observers each get their widget as a sibling under the bar, not
            // as their own child. Coins, gems and trophies keep their text and particles as their
            // own children.
            PanelTopBar bar = SceneKit.UI<PanelTopBar>("PanelTopBar", r);
            Transform b = bar.transform;
            SceneKit.UI<PlayerNameObserver>("TopBarName", b).nameText = SceneKit.UI<Text>("TopBarNameText", b);
            SceneKit.UI<ProfilePicObserver>("TopBarPicture", b).profilePic = SceneKit.UI<Image>("TopBarPictureImage", b);

            CoinsObserver coins = SceneKit.UI<CoinsObserver>("TopBarCoins", b);
            coins.coinsText = SceneKit.UI<Text>("TopBarCoinsText", coins.transform);
            coins.coinsParticles = SceneKit.Make<ParticleSystem>("CoinsParticles", coins.transform);
            // target and parent both point at the observer's own transform. The icon comes from
            // Icon, which gives a fresh template for each observer.
            coins.target = coins.parent = coins.transform;
            coins.coinPrefab = Icon("CoinIcon");
            coins.motionCurve = coins.alphaCurve = coins.scaleCurve = Curve;

            GemsObserver gems = SceneKit.UI<GemsObserver>("TopBarGems", b);
            gems.gemsText = SceneKit.UI<Text>("TopBarGemsText", gems.transform);
            gems.gemsParticles = SceneKit.Make<ParticleSystem>("GemsParticles", gems.transform);
            gems.target = gems.parent = gems.transform;
            gems.gemsPrefab = Icon("GemIcon");
            gems.motionCurve = gems.alphaCurve = gems.scaleCurve = Curve;

            TrophyObserver trophies = SceneKit.UI<TrophyObserver>("TopBarTrophies", b);
            trophies.trophyText = SceneKit.UI<Text>("TopBarTrophiesText", trophies.transform);
            trophies.trophyParticles = SceneKit.Make<ParticleSystem>("TrophyParticles", trophies.transform);
            trophies.target = trophies.parent = trophies.transform;
            trophies.trophyPrefab = Icon("TrophyIcon");
            trophies.motionCurve = trophies.alphaCurve = trophies.scaleCurve = Curve;
            return bar;
        }

        static GameObject Icon(string name)
        {
            // Each call makes a new template holding only an Image.
            return SceneKit.Prefab(name, g => g.AddComponent<Image>());
        }

        // The player's profile and statistics.
        static PanelPlayerProfile Profile(Transform r)
        {
            PanelPlayerProfile profile = SceneKit.UI<PanelPlayerProfile>("PanelPlayerProfile", r);
            // The CanvasGroup sits on the profile's own object, and every text and image is a
            // child of mainPanel.
            profile.thisCanvasGroup = profile.gameObject.AddComponent<CanvasGroup>();
            profile.scaleAnimationCurve = Curve;
            profile.mainPanel = SceneKit.UI<RectTransform>("ProfileMainPanel", profile.transform);
            Transform p = profile.mainPanel;
            profile.playerNameText = SceneKit.UI<Text>("ProfileName", p);
            profile.playerXPLevelNameText = SceneKit.UI<Text>("ProfileLevelName", p);
            profile.playerXPText = SceneKit.UI<Text>("ProfileXP", p);
            profile.playerGemsText = SceneKit.UI<Text>("ProfileGems", p);
            profile.playerCoinsText = SceneKit.UI<Text>("ProfileCoins", p);
            profile.playerXpLevelImage = SceneKit.UI<Image>("ProfileLevelImage", p);
            profile.playerProfilePicture = SceneKit.UI<Image>("ProfilePicture", p);
            profile.playerTrophiesText = SceneKit.UI<Text>("ProfileTrophies", p);
            profile.highestTophiesText = SceneKit.UI<Text>("ProfileHighestTrophies", p);
            profile.gamesWonText = SceneKit.UI<Text>("ProfileGamesWon", p);
            profile.gamesPlayedText = SceneKit.UI<Text>("ProfileGamesPlayed", p);
            profile.totalDiceRolledText = SceneKit.UI<Text>("ProfileDiceRolled", p);
            profile.coinsEarnedText = SceneKit.UI<Text>("ProfileCoinsEarned", p);
            profile.gemsEarnedText = SceneKit.UI<Text>("ProfileGemsEarned", p);
            profile.longestGameText = SceneKit.UI<Text>("ProfileLongestGame", p);
            profile.shortestGameText = SceneKit.UI<Text>("ProfileShortestGame", p);
            profile.winningGameStreakText = SceneKit.UI<Text>("ProfileWinningStreak", p);
            profile.loosingGameStreakText = SceneKit.UI<Text>("ProfileLosingStreak", p);
            return profile;
        }

        // The menu's 3-D camera (UIController) with the character, dice and tower choices.
        static void MenuCamera(Transform r)
        {
            Camera camera = SceneKit.Make<Camera>("MenuCamera", r);
            // The camera object carries three components: the Camera, UIController and a disabled
            // CameraMapOrbiter whose targetMap is set to the tower list further down.
            UIController controller = camera.gameObject.AddComponent<UIController>();
            CameraMapOrbiter orbiter = camera.gameObject.AddComponent<CameraMapOrbiter>();
            orbiter.enabled = false;
            controller.animationCurve = Curve;
            // The four camera points are plain children of r. The initial point is at (0,2,-10),
            // the character point 10 to its left, the dice point 10 to its right, and the tower
            // point at (0,20,-30).
            controller.initialCameraPoint = CameraPoint("InitialCameraPoint", r, new Vector3(0, 2, -10));
            controller.characterSelectionPoint = CameraPoint("CharacterCameraPoint", r, new Vector3(-10, 2, -10));
            controller.DiceSelectionPoint = CameraPoint("DiceCameraPoint", r, new Vector3(10, 2, -10));
            controller.towerCameraPoint = CameraPoint("TowerCameraPoint", r, new Vector3(0, 20, -30));
            // Each helper is a UI object under r whose Animator is stored in its thisAnimator
            // field.
            controller.topMainScreenPanelAnimationHelper = Helper("TopMainScreenPanel", r);
            controller.characterSelectionScreenAnimationHelper = Helper("CharacterChoicePanel", r);
            controller.diceSelectionAnimationHelper = Helper("DiceChoicePanel", r);
            controller.stairsSelectionAnimationHelper = Helper("TowerChoicePanel", r);

            MainScreenPanel panel = SceneKit.Make<MainScreenPanel>("MainScreenPanel", r);
            Transform p = panel.transform;

            // The character choices rebuild the CharacterScreen models. Item i sits at x = 4 * i
            // and carries an AnimationHelper and a disabled SwipeCharacterMotion. Only item 0
            // stays active.
            CharacterSelectionSubScreen characters = SceneKit.Hidden(SceneKit.Make<CharacterSelectionSubScreen>("CharacterChoice", p));
            characters.animationCurve = Curve;
            controller.characterListParent = characters.charactersList = SceneKit.Make("CharacterChoiceList", characters.transform).transform;
            for (int i = 0; i < BootScene.CharacterNames.Length; i++)
            {
                UICharacterConfig model = CharacterModel("CharacterChoice" + i, i, characters.charactersList);
                model.transform.localPosition = new Vector3(4 * i, 0, 0);
                model.gameObject.AddComponent<AnimationHelper>();
                model.gameObject.AddComponent<SwipeCharacterMotion>().enabled = false;
                if (i > 0) model.gameObject.SetActive(false);
            }
            // Child 0 becomes the current character in both the sub screen and the controller.
            // GetChild(0) needs at least one entry in BootScene.CharacterNames.
            characters.currentSelectedCharacter = controller.currentCharacter = characters.charactersList.GetChild(0);
            panel.characterSelectionSubScreen = characters.gameObject;

            DiceSelectionSubScreen dice = SceneKit.Hidden(SceneKit.Make<DiceSelectionSubScreen>("DiceChoice", p));
            dice.animationCurve = Curve;
            controller.diceListParent = dice.diceList = SceneKit.Make("DiceChoiceList", dice.transform).transform;
            // Enum.GetValues lists the values in order of their numbers. The dice are created in
            // that order, so GetChild(0) below returns the die with the lowest value. Only
            // regularDice starts active.
            foreach (DiceType type in System.Enum.GetValues(typeof(DiceType)))
            {
                RandomRotation die = SceneKit.Make<RandomRotation>("Dice" + type, dice.diceList);
                die.typeOfDice = type;
                // Each die sits at z = -3 times its value's number; for example, a value of 2
                // gives z -6.
                die.transform.localPosition = new Vector3(0, 0, -3f * (int)type);
                die.gameObject.AddComponent<DiceConfig>().diceNAme = type.ToString();
                if (type != DiceType.regularDice) die.gameObject.SetActive(false);
            }
            dice.currentSelectedDice = controller.currentDice = dice.diceList.GetChild(0);
            panel.diceSelectionSubScreen = dice.gameObject;

            TowerSelectionSubScreen towers = SceneKit.Hidden(SceneKit.Make<TowerSelectionSubScreen>("TowerChoice", p));
            towers.animationCurve = Curve;
            controller.towerListParent = towers.towerList = SceneKit.Make("TowerChoiceList", towers.transform).transform;
            // This creates three towers at x 0, -336 and -672. Only Tower0 stays active, and it
            // becomes the current tower.
            for (int i = 0; i < 3; i++)
            {
                GameObject tower = SceneKit.Make("Tower" + i, towers.towerList);
                tower.transform.localPosition = new Vector3(-336f * i, 0, 0);
                if (i > 0) tower.SetActive(false);
            }
            towers.currentSelectedTower = controller.currentTower = towers.towerList.GetChild(0);
            // The disabled orbiter is pointed at the whole tower list, not at a single tower.
            orbiter.targetMap = towers.towerList;
            panel.stairsSelctionSubScreen = towers.gameObject;
        }

        static Transform CameraPoint(string name, Transform parent, Vector3 position)
        {
            // Make parents the object without keeping its world position, so the position is set
            // as an offset from parent.
            Transform t = SceneKit.Make(name, parent).transform;
            t.localPosition = position;
            return t;
        }

        static AnimationHelper Helper(string name, Transform parent)
        {
            // The Animator is added to the helper's own object and stored in thisAnimator.
            AnimationHelper helper = SceneKit.UI<AnimationHelper>(name, parent);
            helper.thisAnimator = helper.gameObject.AddComponent<Animator>();
            return helper;
        }
    }
}
