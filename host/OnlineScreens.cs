// The online, friends and LAN screens inside the UIRoot prefab.
using UnityEngine;

namespace Host
{
    public static class OnlineScreens
    {
        public static void Build(Transform root, MainUIManager ui)
        {
        }
    }
}
