// Stand-in for Unity's TextMesh and GUIText: they keep their text and look; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "Hello World";
    }

    public class GUIText : Behaviour
    {
    }
}
