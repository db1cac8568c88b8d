// The scenes that Unity kept in its scene files, built in code: each builder creates the scene's
// GameObjects with the game's own components and sets the fields that the jobs read.
using UnityEngine.Simulation;

namespace Host
{
    public static class Scenes
    {
        public const int Boot = 0, Gameplay = 1, Menu = 2;

        public static void RegisterAll()
        {
            Engine.RegisterScene(Boot, "Boot", BootScene.Build);
            Engine.RegisterScene(Gameplay, "GamePlay", GameplayScene.Build);
            Engine.RegisterScene(Menu, "Menu", MenuScene.Build);
        }
    }
}
