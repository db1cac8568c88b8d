// The economy's managers in the boot scene, and its panels in the UIRoot prefab: upgrades, shop,
// wheel, level-up, gifts, achievements, ads.
using UnityEngine;

namespace Host
{
    public static class EconomyScreens
    {
        public static void BuildBoot()
        {
        }

        public static void Build(Transform root, MainUIManager ui)
        {
        }
    }
}
