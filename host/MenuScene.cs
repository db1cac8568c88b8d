// Scene 2: the menu, loaded when a match ends or is left.
namespace Host
{
    public static class MenuScene
    {
        public static void Build()
        {
            SceneKit.Make<ResetGame>("ResetGame", null);
        }
    }
}
