// Stand-in for Unity's Standard Assets image-effects namespace: a file imports it and uses nothing from it.
namespace UnityStandardAssets.ImageEffects { internal static class NamespaceMarker { } }
