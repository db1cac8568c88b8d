// Stand-in for Unity's LayerMask: Unity's built-in layer names, and the project's own layers (kept
// in the project settings, which are not here) given the free user layers 8..31 as first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static readonly object gate = new object();

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (gate)
            {
                for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
                for (int i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            }
            return -1;
        }
    }
}
