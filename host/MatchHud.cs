// The match's HUD and panels inside the UIRoot prefab.
using UnityEngine;

namespace Host
{
    public static class MatchHud
    {
        public static void Build(Transform root, MainUIManager ui)
        {
        }
    }
}
