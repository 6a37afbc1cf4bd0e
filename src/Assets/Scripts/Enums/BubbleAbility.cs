/*
 * Abilities a bubble can carry. None is the zero, default value.
 */
namespace Assets.Scripts.Enums
{
    public enum BubbleAbility
    {
        None,
        Ruby,
        Sapphire,
        Emerald,
        Magneto,
        Bomb,
        Stone,
        Skull,
        Time,
        Gift,
        Help,
        Ametist
    }
}
