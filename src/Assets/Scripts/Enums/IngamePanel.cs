/*
 * Identifiers for in-game panels, numbered 0 to 7 in declared order.
 */
namespace Assets.Scripts.Enums
{
    public enum IngamePanel
    {
        Splash,
        Start,
        Settings,
        Levels,
        Game,
        Pause,
        Score,
        Confirm
    }
}
