// Scene 1: the match. The tower's stairs (each with its StairConfig, its points and a trigger
// collider named by its number, which PlayerControl reads as it walks in), the game's managers, the
// dice board below the tower where the die is thrown and the pieces move, the camera rig, the
// snake and ladder cut-scene parts, and the in-game characters.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Simulation;
using UnityEngine.UI;

namespace Host
{
    public static class GameplayScene
    {
        // The tower: stairs winding up around the world's y axis (the ladders' flights turn around
        // it), StairAngle degrees apart, each with a lane per player from its outer edge inwards.
        // A stair's trigger reaches most of the way back to the stair below: a walk stops on
        // entering its last stair and a flight may land a little short of its last point.
        public const float TowerRadius = 80f, StairAngle = 6f, StairRise = 0.3f, LaneWidth = 3f;
        // The dice table (the board) that the die lands on; DiceSwipeControl keeps a dragged die
        // between y = -94 and -90 above it.
        public const float TableHeight = -95f;
        const float SquareSize = 1.2f;

        static readonly AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
        static readonly AnimationCurve Bump = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

        // The in-game characters, in PlayerManager.characterTypes order.
        static readonly CharacterType[] CharacterTypes =
        {
            CharacterType.SkeletonKing, CharacterType.Fatman, CharacterType.SlimGirl, CharacterType.BoyCharacter,
            CharacterType.Monk, CharacterType.WarriorGirl, CharacterType.Pirate, CharacterType.NinjaGirl
        };

        public static void Build()
        {
            PhysicsWorld.GroundHeight = TableHeight;
            RegisterCutScenes();

            // The slim girl's cloud on the board, which BoardView hides while the board is shown.
            SlimGirlAnimation cloud = SceneKit.Make<SlimGirlAnimation>("SlimGirlCloud", null);
            cloud.cloudObject = SceneKit.Make("Cloud", cloud.transform);

            Transform stairs = Stairs();
            CameraRig();
            Cinematics();

            GameManager game = SceneKit.Make<GameManager>("GameManager", null);
            game.Players = new List<GameObject>();
            game.stairs = stairs.gameObject;
            game.characterPlacement = SceneKit.Make("CharacterPlacement", null).transform;
            game.gameSpeeds = new[] { 1f, 2f };

            GameObject board = SceneKit.Make("DiceBoard", null);
            board.transform.position = new Vector3(0, TableHeight, 0);

            SandLGenration snl = SceneKit.Make<SandLGenration>("SandLGenration", null);
            snl.Stairs = new List<Transform>();
            snl.StairsConfig = new List<StairConfig>();
            snl.stair = stairs;
            snl.patternJsons = BoardLayouts.LoadPatternJsons();
            MagicalChestGenerator chests = snl.gameObject.AddComponent<MagicalChestGenerator>();
            chests.magicalChestPrefab = SceneKit.Prefab("MagicalChest", g =>
            {
                SceneKit.Make<Animator>("ChestModel", g.transform);
                SceneKit.Make<ParticleSystem>("ChestRays", g.transform);
            });

            BoardView(board.transform);
            SceneKit.Make<ChestManager>("ChestManager", null);

            SnakeController snakes = SceneKit.Make<SnakeController>("SnakeController", null);
            snakes.fatManTemplate = new FatManTemplate { fatManSuckAnimationCurve = Curve };
            LadderController ladders = SceneKit.Make<LadderController>("LadderController", null);
            // The climb curve goes on past its end, so a flight that outlasts it keeps its pace.
            ladders.ladderClimbCurve = AnimationCurve.Linear(0, 0, 2, 2);
            ladders.ladderDistanceCurve = Curve;
            ladders.fatManTemplete = new FatManLadderTemplete
            {
                fatManAnimationCurve = Curve, cameraLookCurve = Curve, positionCurve = Curve,
                rotationCurve = Curve, depthCurve = Curve, cameraPositionCurve = Curve, maxDistance = 20f
            };
            AnimationControllers();

            Dice(board.transform);

            SceneKit.Make<MatchLog>("MatchLog", null);
            NetworkObjects.BuildGameplay();
        }

        // The in-game characters, in PlayerManager.characterTypes order: each a walking character
        // with its controller, its animator with the climb's state, and the point the helicopter
        // ladder hangs from, standing at the tower's foot.
        public static List<GameObject> InGameCharacterPrefabs()
        {
            var list = new List<GameObject>();
            for (int i = 0; i < CharacterTypes.Length; i++)
            {
                CharacterType type = CharacterTypes[i];
                list.Add(SceneKit.Prefab("InGameCharacter" + i, g =>
                {
                    g.transform.position = LanePoint(0, 0);
                    g.AddComponent<CharacterController>();
                    g.AddComponent<CharacterMotor>();
                    PlayerControl player = g.AddComponent<PlayerControl>();
                    player.characterType = type;
                    player.walkSpeed = 12f;
                    player.jumpCurve = Bump;
                    player.throwCurve = Curve;
                    Animator model = SceneKit.Make<Animator>("Model", g.transform);
                    SceneKit.Make("Body", model.transform);
                    player.thisAnimator = model;
                    player.climbController = model.gameObject.AddComponent<ClimbAnimationControl>();
                    player.characterReference = model.transform;
                    player.capReference = SceneKit.Make("CapReference", model.transform).transform;
                }));
            }
            return list;
        }

        // Where player `lane` stands on stair `stair` (0 is the start, before stair 1).
        static Vector3 LanePoint(int stair, int lane)
        {
            return StairRotation(stair) * new Vector3(TowerRadius - LaneWidth * lane, 0, 0) + Vector3.up * stair * StairRise;
        }

        // A stair's axes: x out from the tower's axis, z along the way up.
        static Quaternion StairRotation(int stair)
        {
            return Quaternion.Euler(0, -stair * StairAngle, 0);
        }

        static Transform Local(string name, Transform parent, Vector3 localPosition)
        {
            Transform t = SceneKit.Make(name, parent).transform;
            t.localPosition = localPosition;
            return t;
        }

        static Transform Point(string name, Transform parent, Vector3 position)
        {
            Transform t = SceneKit.Make(name, parent).transform;
            t.position = position;
            return t;
        }

        // The stairs, named by number: each a trigger box across the lanes, with its standing
        // points, its snake and ladder marks, its sign, its chest point and its door.
        static Transform Stairs()
        {
            Transform stairs = SceneKit.Make("Stairs", null).transform;
            for (int k = 1; k <= GlobalProperties.totalGameplayStair; k++)
            {
                GameObject stair = SceneKit.Make(k.ToString(), stairs);
                stair.transform.position = LanePoint(k, 0);
                stair.transform.rotation = StairRotation(k);
                float innerStep = (TowerRadius - LaneWidth * 3) * StairAngle * Mathf.Deg2Rad;
                BoxCollider box = stair.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = new Vector3(-LaneWidth * 1.5f, 0, -0.375f * innerStep);
                box.size = new Vector3(LaneWidth * 3 + 4, 200, 0.95f * innerStep);
                StairConfig config = stair.AddComponent<StairConfig>();

                Transform points = SceneKit.Make("Points", stair.transform).transform;
                config.differentStairPosParent = new Transform[PlayerManager.MAX_PLAYERS];
                for (int lane = 0; lane < PlayerManager.MAX_PLAYERS; lane++)
                    config.differentStairPosParent[lane] = Local("Player" + (lane + 1), points, new Vector3(-LaneWidth * lane, 0, 0));
                config.middlePoint = Local("Middle", points, new Vector3(-LaneWidth * 1.5f, 0, 0));

                GameObject snakeMark = SceneKit.Make("SnakeMark", stair.transform);
                SceneKit.Make("Glow", snakeMark.transform);
                SceneKit.Make("Arrow", snakeMark.transform);
                config.signageBoard = Local("Signage", stair.transform, new Vector3(3, 2, 0));
                SceneKit.Make("LadderMark", stair.transform);
                Local("ChestPoint", stair.transform, new Vector3(1.5f, 0, 0));
                config.doorAnimator = SceneKit.Make<Animator>("Door", stair.transform);
                config.doorAnimator.transform.localPosition = new Vector3(-LaneWidth * 4, 0, 0);
                config.thisDoorAnimation = config.doorAnimator.gameObject.AddComponent<DorrAnimationController>();
                SceneKit.Make("DoorHinge", config.doorAnimator.transform);
                ClipEvents.Add(config.doorAnimator.gameObject, "IsOpen", 0.5f, "OnDoorOpen");
            }
            return stairs;
        }

        // The main camera on its rig, and the points the cut-scenes move it along.
        static void CameraRig()
        {
            Transform rig = SceneKit.Make("CameraRig", null).transform;
            rig.position = new Vector3(0, TableHeight + 20, -10);
            rig.rotation = Quaternion.Euler(60, 0, 0);
            GameObject main = SceneKit.Make("Main Camera", rig);
            main.tag = "MainCamera";
            CameraScenematic camera = main.AddComponent<CameraScenematic>();
            camera.thisCamera = main.AddComponent<Camera>();
            camera.distance = 10f;
            camera.walkCycleVector = SceneKit.Make("WalkCycleVector", null).transform;
            camera.camPosVector = SceneKit.Make("CamPosVector", camera.walkCycleVector).transform;
            camera.cameraTarget = SceneKit.Make("CameraTarget", null).transform;
            camera.trails = SceneKit.Make("Trails", null).transform;
            camera.towerScenematicCurve = camera.towerDistanceCurve = camera.walkCycleMovementCurve = Curve;
            camera.towerCinematicDistanceCurve = camera.diceBoardRotationCurve = camera.diceBoardPositionCurve = Curve;
            camera.cameraMode = CameraScenematic.CameraMode.None;
        }

        // The cut-scene animator (on its rig, which the snakes place by the door) and the snake.
        static void Cinematics()
        {
            Transform rig = SceneKit.Make("CinematicRig", null).transform;
            CinematicAnimator cinematic = SceneKit.Make<CinematicAnimator>("CinematicAnimator", rig);
            cinematic.thisAnimator = cinematic.gameObject.AddComponent<Animator>();
        }

        // AnimationController with the scene's snake and the fall's dust.
        static void AnimationControllers()
        {
            AnimationController anim = SceneKit.Make<AnimationController>("AnimationController", null);
            GameObject snake = SceneKit.Make("Snake", anim.transform);
            anim.snake = snake;
            anim.snakeAnimator = snake.AddComponent<Animator>();
            SankeAnimationControl control = snake.AddComponent<SankeAnimationControl>();
            control.snakeAnimator = anim.snakeAnimator;
            control.renderer = snake.AddComponent<SkinnedMeshRenderer>();
            control.snakeMouth = SceneKit.Make("SnakeMouth", snake.transform).transform;
            control.timescaleCurve = Curve;
            anim.boyFallParticles = SceneKit.Hidden(SceneKit.Make<ParticleSystem>("BoyFallParticles", anim.transform)).gameObject;
            anim.stairSpark = SceneKit.Hidden(SceneKit.Make<Transform>("StairSpark", anim.transform));
        }

        // The dice board: a square per stair, the pieces' start, the markers, chests and indicators.
        static void BoardView(Transform board)
        {
            BoardView view = SceneKit.Make<BoardView>("BoardView", board);
            Transform v = view.transform;
            view.wayPoints = new List<Transform>();
            Transform squares = SceneKit.Make("Squares", v).transform;
            for (int i = 0; i < GlobalProperties.totalGameplayStair; i++)
            {
                int row = i / 10, col = row % 2 == 0 ? i % 10 : 9 - i % 10;
                view.wayPoints.Add(Point("Square" + (i + 1), squares,
                    board.position + new Vector3((col - 4.5f) * SquareSize, 0, (row - 2) * SquareSize)));
            }
            view.startPos = Point("StartPos", v, board.position + new Vector3(-5.5f * SquareSize, 0, -2 * SquareSize));
            view.character = SceneKit.Make("Character", v).transform;
            view.snakeAndLadderPlacements = SceneKit.Make("SnakeAndLadderPlacements", v).transform;
            view.snakeObject = SceneKit.Prefab("BoardSnake", g => SceneKit.Make<MeshRenderer>("Body", g.transform));
            view.ladderObject = SceneKit.Prefab("BoardLadder", g => SceneKit.Make<MeshRenderer>("Body", g.transform));
            view.snakesAndLaddersMarkerPrefab = SceneKit.Prefab("SNLMarker", g =>
            {
                SNLMarkers marker = g.AddComponent<SNLMarkers>();
                marker.particle = new[] { SceneKit.Make<ParticleSystem>("Particles", g.transform) };
                marker.animator = g.AddComponent<Animator>();
            });
            view.chestPrefab = SceneKit.Prefab("BoardChest", g => SceneKit.Make<MeshRenderer>("Chest", g.transform));
            view.chestMarkerColor = Color.magenta;
            view.jumpCurve = view.jumpPositionCurve = Bump;
            // The 3-D chest in front of the camera; it hands the power to MainUIManager's banner.
            view.uiChest = SceneKit.Make<UIChestViewer>("UIChestViewer", null);
            view.playersIndications = new List<Transform>();
            view.playerIndicatorDisplace = new List<Vector3>();
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
            {
                view.playersIndications.Add(SceneKit.Hidden(SceneKit.Make<Transform>("PlayerIndication" + (i + 1), v)));
                view.playerIndicatorDisplace.Add(new Vector3(0.3f * i, 0.5f, 0));
            }
            view.currentPlayerIndication = SceneKit.Hidden(SceneKit.Make<Transform>("CurrentPlayerIndication", v));
            view.myTurnObject = SceneKit.Hidden(SceneKit.Make<PositionObserver>("MyTurn", v));
            view.myTurnObject.offset = Vector3.up;
            view.chestBaker = SceneKit.Make<MB3_TextureBaker>("ChestBaker", v);
            SceneKit.Make<MB3_MeshBaker>("ChestMeshBaker", view.chestBaker.transform);
            view.boardAnimationController = SceneKit.Make<BoardAnimationController>("BoardAnimation", v);
            view.boardAnimationController.boardView = view;
        }

        // DiceSwipeControl with the die (a Rigidbody and Dice), its camera over the board and the
        // points it places the die at.
        static void Dice(Transform board)
        {
            DiceSwipeControl dice = SceneKit.Make<DiceSwipeControl>("DiceSwipeControl", null);
            dice.orignalDice = SceneKit.Prefab("Dice", g =>
            {
                g.AddComponent<BoxCollider>();
                Rigidbody body = g.AddComponent<Rigidbody>();
                body.mass = 10f;
                body.isKinematic = true;
                g.AddComponent<Dice>();
            });
            dice.dicePlayCam = SceneKit.Make<Camera>("DiceCamera", null);
            dice.dicePlayCam.transform.position = board.position + Vector3.up * 20;
            dice.dicePlayCam.transform.rotation = Quaternion.Euler(90, 0, 0);
            dice.trailRenderer = SceneKit.Make("DiceTrail", null).transform;
            dice.DiceEnviorment = board.gameObject;
            dice.diceInitPosition = Point("DiceInitPosition", board, board.position + new Vector3(0, 3, -3));
            dice.diceCarrom = Point("DiceCarrom", board, board.position);
        }

        // The cut-scene parts that the snakes and ladders load from Resources. A snake is shown
        // hidden and appears by the door; its eating clip hisses and drags the player in.
        static void RegisterCutScenes()
        {
            Resources.Register("SnakeSetup/DefaultSnakeSetup", SceneKit.Prefab("DefaultSnakeSetup", g =>
            {
                SankeAnimationControl snake = SceneKit.Make<SankeAnimationControl>("Snake", g.transform);
                snake.snakeAnimator = snake.gameObject.AddComponent<Animator>();
                snake.renderer = snake.gameObject.AddComponent<SkinnedMeshRenderer>();
                snake.snakeMouth = SceneKit.Make("SnakeMouth", snake.transform).transform;
                snake.timescaleCurve = Curve;
                ClipEvents.Add(snake.gameObject, "IsEating", 0.3f, "SnakeHiss", 0.8f, "DragBoy");
                g.SetActive(false);
            }));
            Resources.Register("SnakeSetup/WarriorGirl/WarriorGirlHand", SceneKit.Prefab("WarriorGirlHand", g =>
            {
                WarriorGirlSankeAnimationControl hand = SceneKit.Make<WarriorGirlSankeAnimationControl>("Hand", g.transform);
                hand.gameObject.AddComponent<Animator>();
                hand.renderer = hand.gameObject.AddComponent<SkinnedMeshRenderer>();
                hand.snakeMouth = SceneKit.Make("HandPalm", hand.transform).transform;
                hand.timescaleCurve = Curve;
                ClipEvents.Add(hand.gameObject, "IsEating", 0.3f, "SnakeHiss", 0.8f, "DragBoy");
                g.SetActive(false);
            }));
            Resources.Register("SnakeSetup/Pirate/Cannon", SceneKit.Prefab("Cannon", g =>
            {
                PirateCannon cannon = g.AddComponent<PirateCannon>();
                cannon.cannon = SceneKit.Hidden(SceneKit.Make<Transform>("Cannon", g.transform));
                cannon.CannonAnimator = cannon.cannon.gameObject.AddComponent<Animator>();
                cannon.cannonBallPoint = SceneKit.Make("CannonBallPoint", cannon.cannon).transform;
                cannon.cannonBall = SceneKit.Hidden(SceneKit.Make<Transform>("CannonBall", g.transform));
                cannon.smokeParticles = SceneKit.Make<ParticleSystem>("Smoke", g.transform);
                cannon.fireParticles = SceneKit.Make<ParticleSystem>("Fire", g.transform);
                cannon.inCurve = cannon.outCurve = Curve;
                cannon.moveTime = 0.5f;
                cannon.distanceTravel = 10f;
            }));
            Resources.Register("LaddersSetup/DefaultLadderSetup", SceneKit.Prefab("DefaultLadderSetup", g =>
            {
                GameObject ladder = SceneKit.Make("Ladder Particles", g.transform);
                ladder.AddComponent<LadderParticleControl>();
                SceneKit.Make<Animator>("HelixBase", ladder.transform);
                SceneKit.Make("LadderParts", g.transform);
            }));
        }
    }

    // The host's text view of the match HUD (Unity would draw it): a snake or ladder cut-scene with
    // its skip button, a chest's power banner, the game-over screen's winner, and after each turn
    // the number the score panel showed and, from each player's panel, the stair and the power
    // badges.
    public class MatchLog : MonoBehaviour
    {
        bool bannerShown, gameOverShown;

        void OnEnable()
        {
            PlayerControl.myTurnOver += TurnOver;
            PlayerControl.snakeAtThisPos += Snake;
            PlayerControl.ladderAtThisPos += Ladder;
        }

        void OnDisable()
        {
            PlayerControl.myTurnOver -= TurnOver;
            PlayerControl.snakeAtThisPos -= Snake;
            PlayerControl.ladderAtThisPos -= Ladder;
        }

        void Snake() { Debug.Log("[match] a snake takes " + GameManager.Instance.currentPlayer.name + " (skip button shown)"); }
        void Ladder() { Debug.Log("[match] a ladder lifts " + GameManager.Instance.currentPlayer.name + " (skip button shown)"); }

        void Update()
        {
            PanelChestPower banner = MainUIManager.instance.uiChestPowerPanel;
            if (banner.gameObject.activeSelf && !bannerShown)
                Debug.Log("[match] chest power " + banner.powerName.text + " for " + banner.playerName.text + ": " + banner.powerDesc.text.Replace("\n", " "));
            bannerShown = banner.gameObject.activeSelf;
            GameOverScreen over = MainUIManager.instance.gameOverPanel;
            if (over.gameObject.activeSelf && !gameOverShown)
                Debug.Log("[match] game over: " + (over.singlePlayerObject.activeSelf ? over.playerName.text + " wins" : over.winPanel.activeSelf ? "you win" : "you lose"));
            gameOverShown = over.gameObject.activeSelf;
        }

        void TurnOver() { StartCoroutine(Show()); }

        // The panels show the stairs once they refresh, a tenth of a second after the turn.
        System.Collections.IEnumerator Show()
        {
            yield return new WaitForSeconds(0.2f);
            PanelGamePlayNew panel = MainUIManager.instance.gamePlayMutliplayer;
            string line = "[match] threw " + UIManager2.instance.scoreEffectPanel.diceCountText.text + ":";
            bool online = GlobalProperties.isMultiplayer || GlobalProperties.isFakeMultiplayer;
            for (int i = 0; i < GameManager.Instance.Players.Count; i++)
            {
                Text name = online ? panel.playerObservers[i].playerNameText : panel.offLinePlayerObservers[i].playerNameText;
                Text stair = online ? panel.playerObservers[i].playerPosition : panel.offLinePlayerObservers[i].playerPosition;
                RectTransform badges = online ? panel.playerObservers[i].playerPowerContainer : panel.offLinePlayerObservers[i].playerPowerContainer;
                line += " " + name.text + " on " + stair.text;
                foreach (PowerItemOffline badge in badges.GetComponentsInChildren<PowerItemOffline>()) line += " [" + badge.powerName.text + "]";
                foreach (PowerItem badge in badges.GetComponentsInChildren<PowerItem>()) line += " [" + badge.powerName.text + "]";
                line += ",";
            }
            Debug.Log(line + " next " + GameManager.Instance.currentPlayer.name);
        }
    }

    // Stands in for one animation clip of the object's Animator and the events Unity keeps in it:
    // when the bool that starts the clip turns on, each event's function is called on the object's
    // scripts at its time in the clip.
    public class ClipEvents : MonoBehaviour
    {
        public string parameter;
        public float[] times;
        public string[] functions;
        Animator animator;
        bool wasOn;

        public static void Add(GameObject g, string parameter, params object[] timedEvents)
        {
            ClipEvents clip = g.AddComponent<ClipEvents>();
            clip.parameter = parameter;
            clip.times = new float[timedEvents.Length / 2];
            clip.functions = new string[timedEvents.Length / 2];
            for (int i = 0; i < clip.times.Length; i++)
            {
                clip.times[i] = (float)timedEvents[2 * i];
                clip.functions[i] = (string)timedEvents[2 * i + 1];
            }
        }

        void OnEnable()
        {
            animator = GetComponent<Animator>();
            wasOn = animator.GetBool(parameter);
        }

        void Update()
        {
            bool on = animator.GetBool(parameter);
            if (on && !wasOn) StartCoroutine(Play());
            wasOn = on;
        }

        System.Collections.IEnumerator Play()
        {
            float at = 0;
            for (int i = 0; i < times.Length; i++)
            {
                yield return new WaitForSeconds(times[i] - at);
                at = times[i];
                SendMessage(functions[i], SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
