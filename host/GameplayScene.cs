// Scene 1: the match.
namespace Host
{
    public static class GameplayScene
    {
        public static void Build()
        {
            NetworkObjects.BuildGameplay();
        }
    }
}
