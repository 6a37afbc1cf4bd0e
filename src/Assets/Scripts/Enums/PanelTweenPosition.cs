/*
 * Four screen edges, Left through Bottom, used as panel tween positions.
 */
namespace Assets.Scripts.Enums
{
    public enum PanelTweenPosition
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
