// The scenes that Unity kept in its scene files, built in code: each builder creates the scene's
// GameObjects with the game's own components and sets the fields that the jobs read.
using UnityEngine;
using UnityEngine.Simulation;

namespace Host
{
    public static class Scenes
    {
        public const int Boot = 0, Gameplay = 1, Menu = 2;

        public static void RegisterAll()
        {
            Engine.RegisterScene(Boot, "Boot", BuildBoot);
            Engine.RegisterScene(Gameplay, "GamePlay", BuildGameplay);
            Engine.RegisterScene(Menu, "Menu", BuildMenu);
        }

        // Scene 0: the managers that live for the whole game, and the Initializer with its UIRoot.
        static void BuildBoot()
        {
            GameObject uiRoot = Engine.CreateAsset(() => new GameObject("UIRoot"));
            new GameObject("Initializer").AddComponent<Initializer>().UIRoot = uiRoot;
        }

        // Scene 2: the menu.
        static void BuildMenu()
        {
        }

        // Scene 1: the match.
        static void BuildGameplay()
        {
        }
    }
}
