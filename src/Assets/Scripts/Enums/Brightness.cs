/*
 * Five brightness steps. Profile saves them by name, so renaming a member breaks saved profiles.
 */
namespace Assets.Scripts.Enums
{
    public enum Brightness
    {
        Brightness0,
        Brightness25,
        Brightness50,
        Brightness75,
        Brightness100
    }
}
