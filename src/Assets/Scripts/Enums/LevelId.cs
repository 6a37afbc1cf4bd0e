/*
 * Level identifiers. Profile writes highscore keys by member name and reads them back with
 * Enum.Parse, so renaming a member stops older profiles from loading.
 */
namespace Assets.Scripts.Enums
{
    public enum LevelId
    {
        Narrow,
        Easy,
        Timer,
        RandomSize,
        Water,
        Mixer,
        Bomberman,
        Decay,
        Magneto,
        Jaws,
        Saw,
        Blender,
        Explosive,
        Monkey,
        CrystalRush,
        Magnets,
        Hard,
        SkullCrusher,
        HealthMana
    }
}
