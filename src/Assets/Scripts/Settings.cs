/*
 * Global constants and switches: a float tolerance, the profile file name, debug and Holyshit
 * flags, and a manual NGUI height.
 */
namespace Assets.Scripts
{
    public static class Settings
    {
        public const float Epsilon = 0.001f;
        public const string ProfilePath = "ActionBubbles.data";
        public static bool DebugMode = false;
        public static bool Holyshit = false;
        public static float ManualNguiHeight = 1024f;
    }
}
