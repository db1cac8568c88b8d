// Stand-ins for plug-in namespaces that files import and use nothing from (DOTween, Smart Localization, Full Inspector, SimpleFirebaseUnity): an internal marker makes each namespace exist.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace SmartLocalization { internal static class NamespaceMarker { } }
namespace FullInspector { internal static class NamespaceMarker { } }
namespace SimpleFirebaseUnity { internal static class NamespaceMarker { } }
