/*
 * Kinds of bubble, with implicit values 0 to 8 in declared order.
 */
namespace Assets.Scripts.Enums
{
    public enum BubbleType
    {
        Strawberry,
        Apple,
        Blueberry,
        Lemon,
        Orange,
        Grape,
        Shit,
        Gift,
        Help
    }
}
