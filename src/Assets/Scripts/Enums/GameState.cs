/*
 * Game states. Ready is the zero value, so a default GameData starts as Ready.
 */
namespace Assets.Scripts.Enums
{
    public enum GameState
    {
        Ready,
        Running,
        Paused,
        Error
    }
}
