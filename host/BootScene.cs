// Scene 0: the managers that live for the whole game, and the Initializer with its UIRoot prefab.
using UnityEngine;

namespace Host
{
    public static class BootScene
    {
        public static void Build()
        {
            SceneKit.Make<Initializer>("Initializer", null).UIRoot = UIRoot.Prefab();
            EconomyScreens.BuildBoot();
            NetworkObjects.BuildBoot();
        }
    }
}
