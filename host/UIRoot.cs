// The UIRoot prefab that the Initializer instantiates: MainUIManager with the menu's screens and
// panels, and the match's HUD.
using UnityEngine;

namespace Host
{
    public static class UIRoot
    {
        public static GameObject Prefab()
        {
            return SceneKit.Prefab("UIRoot", root =>
            {
                MainUIManager ui = root.AddComponent<MainUIManager>();
                EconomyScreens.Build(root.transform, ui);
                MatchHud.Build(root.transform, ui);
                OnlineScreens.Build(root.transform, ui);
            });
        }
    }
}
