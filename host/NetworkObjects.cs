// The network managers of the boot and gameplay scenes.
namespace Host
{
    public static class NetworkObjects
    {
        public static void BuildBoot()
        {
        }

        public static void BuildGameplay()
        {
        }
    }
}
