// Stand-in for Unity's immediate-mode GUILayout: nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
}
