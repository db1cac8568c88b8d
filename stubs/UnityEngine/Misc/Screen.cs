// Stand-in for Unity's Screen and SleepTimeout: a portrait phone screen of 720x1280 pixels; the
// settings are kept as data.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
        // SleepTimeout.NeverSleep or SleepTimeout.SystemSetting, or seconds.
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
