// The match's HUD and panels inside the UIRoot prefab: the gameplay panel (PanelGamePlayNew) with the
// local and online player panels, GamePlayView (skip button, game speed, saved game), the dice score
// panel of UIManager2, the chest power banner (PanelChestPower) and the game-over screen. All start
// hidden: the game shows them when a match starts or ends.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MatchHud
    {
        /// <summary>
        /// A linear ramp from 0 to 1 over time 0 to 1. AnimationCurve is a reference type, so every
        /// field below that is given Curve holds this one shared instance. Changing its keys at run
        /// time would change every panel that uses it.
        /// </summary>
        static readonly AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
        /// <summary>
        /// Rises from 0 at time 0 to 1 at time 0.5, then falls back to 0 at time 1. It is used for
        /// the middle of motions and for the in-and-out pulse of the game-over values. Like Curve,
        /// the one instance is shared by every field it is assigned to.
        /// </summary>
        static readonly AnimationCurve Bump = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

        /// <summary>
        /// Creates the UI camera first, because GamePanel needs it, then builds the panels and
        /// passes each through SceneKit.Hidden before storing it on the manager. The last step
        /// needs a UIManager2 already somewhere under root. GetComponentInChildren skips inactive
        /// objects by default, so that UIManager2 must be on an active object, or the call returns
        /// null and the assignment throws.
        /// </summary>
        public static void Build(Transform root, MainUIManager ui)
        {
            // The camera is made as a child of root and is handed only to the gameplay panel.
            Camera uiCamera = SceneKit.Make<Camera>("UICamera", root);
            ui.gamePlayMutliplayer = SceneKit.Hidden(GamePanel(root, uiCamera));
            ui.uiChestPowerPanel = SceneKit.Hidden(ChestPowerPanel(root));
            ui.gameOverPanel = SceneKit.Hidden(GameOver(root));
            root.GetComponentInChildren<UIManager2>().scoreEffectPanel = SceneKit.Hidden(ScoreEffect(root));
        }

        // The gameplay panel: turn info, the dice helper, skip and speed buttons, info banner, and the
        // players' panels for local and online matches.
        static PanelGamePlayNew GamePanel(Transform root, Camera uiCamera)
        {
            PanelGamePlayNew panel = SceneKit.UI<PanelGamePlayNew>("PanelGamePlayNew", root);
            Transform p = panel.transform;
            panel.uiCamera = uiCamera;
            // Four sprites, one per player slot, built by Sprites below.
            panel.snlImages = Sprites(4);
            // The object is hidden and its GameObject is stored. TurnInfoText is then created
            // under it, so the text shows only when TurnInfo is shown.
            panel.turnInfoObject = SceneKit.Hidden(SceneKit.UI<RectTransform>("TurnInfo", p)).gameObject;
            panel.turnInfoText = SceneKit.UI<Text>("TurnInfoText", panel.turnInfoObject.transform);
            panel.diceInstructionGo = SceneKit.Hidden(SceneKit.UI<RectTransform>("DiceInstruction", p)).gameObject;
            panel.noInternetObject = SceneKit.Hidden(SceneKit.UI<RectTransform>("NoInternet", p)).gameObject;
            panel.diceDragHelper = SceneKit.UI<Image>("DiceDragHelper", p).gameObject;
            panel.skipButton = SceneKit.Hidden(SceneKit.UI<Button>("PanelSkipButton", p)).gameObject;
            panel.speedText = SceneKit.UI<Text>("SpeedText", p);
            // The speed label starts at "2X", the same as the GamePlayView speed text set in
            // GameView.
            panel.speedText.text = "2X";
            panel.infoPanel = SceneKit.UI<RectTransform>("InfoPanel", p);
            // The info panel stays active but fully transparent, with alpha 0, until its
            // CanvasGroup is faded in.
            panel.infoPanel.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            panel.infoTitle = SceneKit.UI<Text>("InfoTitle", panel.infoPanel);
            panel.infoDesc = SceneKit.UI<Text>("InfoDesc", panel.infoPanel);
            // Both fields receive the same shared Curve.
            panel.alphaCurve = panel.panelTranslateCurve = Curve;

            panel.offLineSetupObject = SceneKit.UI<RectTransform>("OffLinePlayers", p).gameObject;
            // Four local slots, always built, named OffLinePlayer1 to OffLinePlayer4 with indexes
            // 0 to 3.
            panel.offLinePlayerObservers = new OffLinePlayerObserver[4];
            for (int i = 0; i < 4; i++) panel.offLinePlayerObservers[i] = OffLinePlayer(i, panel.offLineSetupObject.transform);

            panel.multiplayerObject = SceneKit.UI<RectTransform>("OnlinePlayers", p).gameObject;
            // An online match has exactly two player panels, OnlinePlayer1 and OnlinePlayer2.
            panel.playerObservers = new PlayerObserver[2];
            for (int i = 0; i < 2; i++) panel.playerObservers[i] = OnlinePlayer(i, panel.multiplayerObject.transform);

            // GamePlayView is built as a child of this panel, not of root.
            GameView(p);
            return panel;
        }

        // One local player's panel: name, stair, turn indicator and the power badges.
        static OffLinePlayerObserver OffLinePlayer(int index, Transform parent)
        {
            // The object name is 1-based while o.index stays 0-based. For example, index 2 is
            // named OffLinePlayer3.
            OffLinePlayerObserver o = SceneKit.UI<OffLinePlayerObserver>("OffLinePlayer" + (index + 1), parent);
            o.index = index;
            o.playerNameText = SceneKit.UI<Text>("Name", o.transform);
            o.playerPosition = SceneKit.UI<Text>("Stair", o.transform);
            o.turnIndicatorImage = SceneKit.UI<Image>("TurnIndicator", o.transform);
            o.playerPowerContainer = SceneKit.UI<RectTransform>("Powers", o.transform);
            o.timerCurve = o.turnIndicatorCurve = Curve;
            // Each local player gets its own badge prefab. The lambda captures this call's index,
            // so slots 1 and 3 build badges with isOpp true and slots 0 and 2 with false.
            o.powerPrefab = SceneKit.Prefab("PowerItemOffline", g => PowerBadge(g.AddComponent<PowerItemOffline>(), index % 2 == 1));
            return o;
        }

        // A local player's power badge: icon flying in from the banner, then a panel with the power.
        static void PowerBadge(PowerItemOffline item, bool opposite)
        {
            // The icon, the static icon, the panel, the position and the particles are all direct
            // children of the badge. Name, Desc and Turns sit inside Panel, and TurnText sits
            // inside Turns.
            Transform t = item.transform;
            item.isOpp = opposite;
            item.powerIcon = SceneKit.UI<Image>("Icon", t);
            item.powerIconStatic = SceneKit.UI<Image>("IconStatic", t);
            item.powerPanel = SceneKit.UI<RectTransform>("Panel", t);
            // The CanvasGroup gives the badge panel an alpha that can be faded. Its alpha is left
            // at the default here.
            item.powerPanel.gameObject.AddComponent<CanvasGroup>();
            item.powerName = SceneKit.UI<Text>("Name", item.powerPanel);
            item.powerDesc = SceneKit.UI<Text>("Desc", item.powerPanel);
            item.powerTurnObject = SceneKit.UI<RectTransform>("Turns", item.powerPanel).gameObject;
            item.powerTurn = SceneKit.UI<Text>("TurnText", item.powerTurnObject.transform);
            item.powerPosition = SceneKit.UI<RectTransform>("Position", t);
            item.panelDownParticles = SceneKit.Make<ParticleSystem>("Particles", t);
            // The three fields share Curve, while the middle of the motion uses Bump.
            item.motionCurve = item.alphaCurve = item.panelTranslateCurve = Curve;
            item.middleMotionCurve = Bump;
        }

        // One online player's panel (the match against a remote or fake opponent).
        static PlayerObserver OnlinePlayer(int index, Transform parent)
        {
            // The names are 1-based again: index 0 is OnlinePlayer1 and index 1 is OnlinePlayer2.
            PlayerObserver o = SceneKit.UI<PlayerObserver>("OnlinePlayer" + (index + 1), parent);
            Transform t = o.transform;
            o.index = index;
            o.playerNameText = SceneKit.UI<Text>("Name", t);
            o.playerCoinsText = SceneKit.UI<Text>("Coins", t);
            o.playerLevelText = SceneKit.UI<Text>("Level", t);
            o.playerProfilePicture = SceneKit.UI<Image>("Picture", t);
            o.playerPowerContainer = SceneKit.UI<RectTransform>("Powers", t);
            o.timerImage = SceneKit.UI<Image>("Timer", t);
            // Color.green is set directly as the panel's greenColor.
            o.greenColor = Color.green;
            o.turnIndicatorImage = SceneKit.UI<Image>("TurnIndicator", t);
            o.playerPosition = SceneKit.UI<Text>("Stair", t);
            o.timerCurve = o.turnIndicatorCurve = Curve;
            // The opponent's coin counter lives inside the player panel. Its text starts at "0".
            OpponentCoinsObserver coins = SceneKit.UI<OpponentCoinsObserver>("CoinsObserver", t);
            coins.coinsParticles = SceneKit.Make<ParticleSystem>("CoinParticles", coins.transform);
            coins.coinsText = SceneKit.UI<Text>("CoinsText", coins.transform);
            coins.coinsText.text = "0";
            coins.target = SceneKit.UI<RectTransform>("Target", coins.transform);
            // The coins' parent is the observer's own transform.
            coins.parent = coins.transform;
            // A coin prefab is a bare Image and nothing more.
            coins.coinPrefab = SceneKit.Prefab("Coin", g => g.AddComponent<Image>());
            coins.motionCurve = coins.alphaCurve = coins.scaleCurve = Curve;
            o.coinObserver = coins;
            // The online power badge is built inline. Unlike PowerBadge, it has no static icon and
            // no particles.
            o.powerPrefab = SceneKit.Prefab("PowerItem", g =>
            {
                PowerItem item = g.AddComponent<PowerItem>();
                // Only the second online player, at index 1, gets opposite-side badges.
                item.isOpp = index == 1;
                item.powerIcon = SceneKit.UI<Image>("Icon", g.transform);
                item.powerPanel = SceneKit.UI<RectTransform>("Panel", g.transform);
                item.powerPanel.gameObject.AddComponent<CanvasGroup>();
                item.powerName = SceneKit.UI<Text>("Name", item.powerPanel);
                item.powerDesc = SceneKit.UI<Text>("Desc", item.powerPanel);
                item.powerTurnObject = SceneKit.UI<RectTransform>("Turns", item.powerPanel).gameObject;
                item.powerTurn = SceneKit.UI<Text>("TurnText", item.powerTurnObject.transform);
                item.powerPosition = SceneKit.UI<RectTransform>("Position", g.transform);
                item.motionCurve = item.alphaCurve = item.panelTranslateCurve = Curve;
                item.middleMotionCurve = Bump;
            });
            return o;
        }

        // GamePlayView: the skip button, the game speed button, the saved game, the players' turn
        // lines, the stair markers ahead and the open-chest button.
        static void GameView(Transform parent)
        {
            GamePlayView view = SceneKit.UI<GamePlayView>("GamePlayView", parent);
            Transform v = view.transform;
            view.informationText = SceneKit.UI<Text>("Information", v);
            // Four turn lines, Player1 to Player4, each with a 0-based index.
            view.totalMultiPlayers = new IndividualPLayer[4];
            for (int i = 0; i < 4; i++) view.totalMultiPlayers[i] = Individual(i, v);
            // Both fields refer to the same array, so a change made through one is seen through
            // the other.
            view.totalPlayers = view.totalMultiPlayers;
            view.gameSpeedButton = SceneKit.UI<Button>("GameSpeedButton", v).gameObject;
            view.gameSpeedText = SceneKit.UI<Text>("GameSpeedText", view.gameSpeedButton.transform);
            view.gameSpeedText.text = "2X";
            view.diceHelperGO = SceneKit.UI<Image>("DiceHelper", v).gameObject;
            // The dice-roll instruction and the skip button below are hidden at build time, while
            // the dice helper stays visible.
            view.diceRollInstructionGO = SceneKit.Hidden(SceneKit.UI<RectTransform>("DiceRollInstruction", v)).gameObject;
            view.powerText = SceneKit.UI<Text>("PowerText", v);
            view.powerNameText = SceneKit.UI<Text>("PowerName", v);
            view.powerDescText = SceneKit.UI<Text>("PowerDesc", v);
            view.skipButton = SceneKit.Hidden(SceneKit.UI<Button>("SkipButton", v)).gameObject;
            Button openChest = SceneKit.UI<Button>("OpenChestButton", v);
            // The listener is bound to this view instance, so a click runs OpenChestOnBoard on it.
            openChest.onClick.AddListener(view.OpenChestOnBoard);
            view.openChestGO = openChest.gameObject;
            view.loadedLevelText = SceneKit.UI<Text>("LevelText", v);
            // The marker images and texts are parallel arrays of six. Entry i of each belongs to
            // the object named Marker(i+1).
            view.snlMarkerTexts = new Text[6];
            view.snlMarkerImages = new Image[6];
            for (int i = 0; i < 6; i++)
            {
                view.snlMarkerImages[i] = SceneKit.UI<Image>("Marker" + (i + 1), v);
                // Every marker's text child has the same name, MarkerText. Only its parent tells
                // the markers apart.
                view.snlMarkerTexts[i] = SceneKit.UI<Text>("MarkerText", view.snlMarkerImages[i].transform);
            }
            // This is a separate set of four sprites from the gameplay panel's, not the same
            // array.
            view.snlImages = Sprites(4);
            RectTransform coins = SceneKit.UI<RectTransform>("InGameCoins", v);
            view.inGameCoinsText = SceneKit.UI<Text>("CoinsText", coins);
            // The earned-coins text sits next to the in-game coins total and starts hidden.
            view.earnedCoinsText = SceneKit.Hidden(SceneKit.UI<Text>("EarnedCoinsText", coins));
        }

        // A player's turn line of GamePlayView: name, stair, turn highlight, power icons.
        static IndividualPLayer Individual(int index, Transform parent)
        {
            // Each turn line is named Player1 to Player4 and keeps its 0-based index.
            IndividualPLayer p = SceneKit.UI<IndividualPLayer>("Player" + (index + 1), parent);
            Transform t = p.transform;
            p.index = index;
            p.turnViewAnimator = SceneKit.UI<Animator>("TurnView", t);
            p.playerName = SceneKit.UI<Text>("Name", t);
            p.playerPosition = SceneKit.UI<Text>("Stair", t);
            p.turnHighlighter = SceneKit.UI<Image>("TurnHighlight", t).gameObject;
            p.powerContainer = SceneKit.UI<RectTransform>("Powers", t);
            p.multiplayerDiceCount = SceneKit.UI<Text>("DiceCount", t);
            // Power icon prefab: a RectTransform and an Image, with a Count text that is hidden
            // from the start.
            p.powerPrefab = SceneKit.Prefab("PowerIcon", g =>
            {
                g.AddComponent<RectTransform>();
                g.AddComponent<Image>();
                SceneKit.Hidden(SceneKit.UI<Text>("Count", g.transform));
            });
            return p;
        }

        // The banner that shows the power a chest gave, before it flies to the player's badge.
        static PanelChestPower ChestPowerPanel(Transform root)
        {
            PanelChestPower panel = SceneKit.UI<PanelChestPower>("PanelChestPower", root);
            Transform t = panel.transform;
            // The CanvasGroup on the banner itself is stored as thisPanel, so the whole banner
            // fades through it.
            panel.thisPanel = panel.gameObject.AddComponent<CanvasGroup>();
            panel.stripeParent = SceneKit.UI<RectTransform>("Stripes", t);
            // The two stripes are children of Stripes, in the order Stripe1, Stripe2.
            panel.stripe = new[] { SceneKit.UI<Image>("Stripe1", panel.stripeParent), SceneKit.UI<Image>("Stripe2", panel.stripeParent) };
            panel.powerIcon = SceneKit.UI<Image>("PowerIcon", t);
            panel.powerGlow = SceneKit.UI<Image>("PowerGlow", t);
            panel.titleBG = SceneKit.UI<Image>("TitleBG", t);
            panel.background = SceneKit.UI<Image>("Background", t);
            panel.background2 = SceneKit.UI<Image>("Background2", t);
            panel.powerName = SceneKit.UI<Text>("PowerName", t);
            panel.powerName.gameObject.AddComponent<Outline>();
            panel.playerName = SceneKit.UI<Text>("PlayerName", t);
            panel.powerDesc = SceneKit.UI<Text>("PowerDesc", t);
            // The panel's animation times: 0.3 for alpha, 0.3 for stripes and 0.5 for the power.
            panel.alphaTime = 0.3f;
            panel.stripeTime = 0.3f;
            panel.powerTime = 0.5f;
            // A single particle system, wrapped in a one-element array.
            panel.particles = new[] { SceneKit.Make<ParticleSystem>("Particles", t) };
            // Every "in" curve and both motion curves rise from 0 to 1 through the shared Curve.
            panel.alphaInCurve = panel.motionInCurve = panel.motionOutCurve = panel.stripeInCurve = Curve;
            // The "out" curves run the other way, from 1 at time 0 to 0 at time 1. The alpha-out
            // and stripe-out fields share this one new instance.
            panel.alphaOutCurve = panel.stripeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
            panel.middleMotionCurve = Bump;
            return panel;
        }

        // The game-over screen: the winner of a local match, or the rewards of an online one.
        static GameOverScreen GameOver(Transform root)
        {
            GameOverScreen screen = SceneKit.UI<GameOverScreen>("GameOverScreen", root);
            Transform t = screen.transform;
            // The win panel holds the trophies and the Coins, Gems and XP values. The lose panel
            // holds Trophies, Coins and XP values. The names repeat between the two, but each
            // value has its own parent.
            screen.winPanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("WinPanel", t)).gameObject;
            screen.winTrophyContainer = Trophies(screen.winPanel.transform);
            screen.coinsContainer = Value("Coins", screen.winPanel.transform);
            screen.gemsContainer = Value("Gems", screen.winPanel.transform);
            screen.winXPContainer = Value("XP", screen.winPanel.transform);
            screen.losePanel = SceneKit.Hidden(SceneKit.UI<RectTransform>("LosePanel", t)).gameObject;
            screen.loseTrophies = Value("Trophies", screen.losePanel.transform);
            screen.loseCoins = Value("Coins", screen.losePanel.transform);
            screen.loseXP = Value("XP", screen.losePanel.transform);
            // The local-match result is a third hidden object, holding only the winner's name.
            screen.singlePlayerObject = SceneKit.Hidden(SceneKit.UI<RectTransform>("SinglePlayer", t)).gameObject;
            screen.playerName = SceneKit.UI<Text>("WinnerName", screen.singlePlayerObject.transform);
            screen.mainMenuButton = SceneKit.UI<Button>("MainMenuButton", t);
            // The upgrade hand starts hidden. The main menu button is not hidden.
            screen.upgradeButtonHand = SceneKit.Hidden(SceneKit.UI<Image>("UpgradeButtonHand", t)).gameObject;
            return screen;
        }

        /// <summary>
        /// A named value display holding a Value text. The object's own transform is stored as its
        /// RectTransform.
        /// </summary>
        static ValueContainer Value(string name, Transform parent)
        {
            ValueContainer value = SceneKit.UI<ValueContainer>(name, parent);
            value.valueText = SceneKit.UI<Text>("Value", value.transform);
            // This is an explicit cast, so it throws InvalidCastException if SceneKit.UI did not
            // give the object a RectTransform.
            value.objectTransform = (RectTransform)value.transform;
            // The array is empty rather than null, so a loop over it runs zero times.
            value.particles = new ParticleSystem[0];
            value.inOutCurve = Bump;
            return value;
        }

        /// <summary>
        /// Trophy block of the win panel: count text, the dark trophy, the ribbon, the trophy
        /// itself and the rays. It has no particles.
        /// </summary>
        static TrophyWinContainer Trophies(Transform parent)
        {
            TrophyWinContainer trophies = SceneKit.UI<TrophyWinContainer>("Trophies", parent);
            Transform t = trophies.transform;
            trophies.trophiesText = SceneKit.UI<Text>("TrophiesText", t);
            trophies.trophyDark = SceneKit.UI<RectTransform>("TrophyDark", t);
            trophies.trophyRibbon = SceneKit.UI<RectTransform>("TrophyRibbon", t);
            trophies.trophy = SceneKit.UI<RectTransform>("Trophy", t);
            trophies.rayObject = SceneKit.UI<RectTransform>("Rays", t);
            trophies.particles = new ParticleSystem[0];
            // Impact and motion use the linear Curve, and the middle position uses Bump.
            trophies.impactCurve = trophies.motionCurve = Curve;
            trophies.midPosCurve = Bump;
            return trophies;
        }

        // The dice score shown after a throw: the number, a multiplier, whose turn.
        static ScoreEffectView ScoreEffect(Transform root)
        {
            ScoreEffectView view = SceneKit.UI<ScoreEffectView>("ScoreEffectPanel", root);
            // The dice count and the multiplier are built by ScoreText with a shadow and an
            // outline. The turn name is a plain Text.
            view.diceCountText = ScoreText("DiceCount", view.transform);
            view.multiplierText = ScoreText("Multiplier", view.transform);
            view.turnNameText = SceneKit.UI<Text>("TurnName", view.transform);
            view.animCurve = Curve;
            // The colors are indexed by player slot 0 to 3: red, blue, green, yellow. Slot 2, for
            // example, shows green.
            view.playerTurnColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
            // Four black shadow colors, one per slot, matching the four turn colors.
            view.shadowColors = new[] { Color.black, Color.black, Color.black, Color.black };
            return view;
        }

        static Text ScoreText(string name, Transform parent)
        {
            Text text = SceneKit.UI<Text>(name, parent);
            // Shadow is added before Outline, so both effects draw under the text in that order.
            text.gameObject.AddComponent<Shadow>();
            text.gameObject.AddComponent<Outline>();
            return text;
        }

        /// <summary>
        /// Makes count new 1x1 sprites, each with its own new texture. A count of 0 returns an
        /// empty array.
        /// </summary>
        static Sprite[] Sprites(int count)
        {
            Sprite[] sprites = new Sprite[count];
            // The rect covers the whole 1x1 texture, and Vector2.zero puts the pivot at the
            // bottom-left corner.
            for (int i = 0; i < count; i++) sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            return sprites;
        }
    }
}
