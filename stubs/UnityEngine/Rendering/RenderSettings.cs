// Stand-in for Unity's RenderSettings: the scene's lighting settings, kept as data.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}
