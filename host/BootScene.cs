// Scene 0: the managers that live for the whole game, and the Initializer with its UIRoot prefab.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class BootScene
    {
        // The menu's characters, in PlayerManager.characterTypes order; index 0 is the paid one.
        public static readonly string[] CharacterNames =
        {
            "Skeleton King", "Fat Man", "Slim Girl", "Boy", "Monk", "Warrior Girl", "Pirate", "Ninja Girl"
        };

        // The Audio Toolkit categories that SNLUserData sets the volumes of.
        static readonly string[] AudioCategories = { "Music", "SFX", "Snake", "Ladder", "Door", "Character", "UI" };

        public static void Build()
        {
            // The audio controller wakes first: DataManager's profile sets the categories' volumes.
            GameObject sound = SceneKit.Make("SoundManager", null);
            AudioController audio = sound.AddComponent<AudioController>();
            foreach (string category in AudioCategories) audio.AudioCategories.Add(new AudioCategory(category));
            SoundManager soundManager = sound.AddComponent<SoundManager>();
            soundManager.thunderParent = SceneKit.Make("ThunderParent", sound.transform).transform;
            sound.AddComponent<DoNotDestroy>();

            SceneKit.Make<FirebaseManager>("FirebaseManager", null);

            DataManager data = SceneKit.Make<DataManager>("DataManager", null);
            GameDataDefaults.ApplyTo(data);
            data.gameObject.AddComponent<DoNotDestroy>();

            GameObject players = SceneKit.Make("PlayerManager", null);
            PlayerManager playerManager = players.AddComponent<PlayerManager>();
            playerManager.playerRenderCamera = SceneKit.Make<Camera>("PlayerRenderCamera", players.transform);
            playerManager.playerRenderCamera.depth = 2;
            playerManager.characterTypes = CharacterPrefabs();
            playerManager.inGameCharacters = GameplayScene.InGameCharacterPrefabs();
            players.AddComponent<DoNotDestroy>();

            SceneKit.Make<FacebookManager>("FacebookManager", null).gameObject.AddComponent<DoNotDestroy>();
            SceneKit.Make<OneSignalManager>("OneSignalManager", null).gameObject.AddComponent<DoNotDestroy>();
            SceneKit.Make<AnalyticsManager>("AnalyticsManager", null).gameObject.AddComponent<DoNotDestroy>();

            SceneKit.Make<Initializer>("Initializer", null).UIRoot = UIRoot.Prefab();
            EconomyScreens.BuildBoot();
            NetworkObjects.BuildBoot();
        }

        // The menu's character models (also the board pieces): a name, an id, a name bubble, an
        // animated model, and the power parts that the match shows on a piece: the shield, the
        // helicopter cap and the wings.
        static List<GameObject> CharacterPrefabs()
        {
            var list = new List<GameObject>();
            for (int i = 0; i < CharacterNames.Length; i++)
            {
                int id = i;
                list.Add(SceneKit.Prefab("Character" + id, g =>
                {
                    UICharacterConfig config = g.AddComponent<UICharacterConfig>();
                    config.characterName = CharacterNames[id];
                    config.characterID = id;
                    SceneKit.Make<Animator>("Model", g.transform);
                    config.buubleParent = SceneKit.Make("Bubble", g.transform).transform;
                    config.nameTxt = config.buubleParent.gameObject.AddComponent<TextMesh>();
                    config.buubleParent.gameObject.SetActive(false);
                    config.helicopterStarCurve = config.helicopterEndCurve = AnimationCurve.Linear(0, 0, 1, 1);
                    config.shield = SceneKit.Make<PhysicalShield>("Shield", g.transform);
                    config.shield.physicalShield = SceneKit.Make("ShieldBubble", config.shield.transform).transform;
                    config.shield.gameObject.SetActive(false);
                    config.helicopterCap = SceneKit.Make<HelicopterCap>("HelicopterCap", g.transform);
                    config.helicopterCap.trails = SceneKit.Make("Trails", config.helicopterCap.transform);
                    config.helicopterCap.rotator = SceneKit.Make<Rotator>("Blades", config.helicopterCap.transform);
                    config.wings = SceneKit.Make<Wings>("Wings", g.transform);
                    config.wings.animator = new[] { SceneKit.Make<Animator>("LeftWing", config.wings.transform), SceneKit.Make<Animator>("RightWing", config.wings.transform) };
                }));
            }
            return list;
        }
    }
}
