/*
 * Names for sound effects and music tracks. The tracks have explicit values 0 to 4, so reordering
 * them keeps their numbers.
 */
namespace Assets.Scripts.Enums
{
    public enum AudioEffect
    {
        BubblePop,
        BubbleBoom,
        Bomb,
        Skull,
        Gift,
        Crystal,
        Holyshit,
    }

    public enum AudioTrack
    {
        Jumper = 0,
        YouAndMe = 1,
        TimeMachine = 2,
        Headdy = 3,
        Cats = 4,
    }
}
