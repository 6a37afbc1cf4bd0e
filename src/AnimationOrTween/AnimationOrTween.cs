/*
 * Options for playing an animation or tween. The backward members are -1, the middle members 0 and
 * the forward members 1.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle,
        Forward
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable,
        DisableAfterForward
    }

    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay
    }
}
