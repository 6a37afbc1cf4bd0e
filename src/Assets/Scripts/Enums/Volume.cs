/*
 * Five volume steps in quarters. Profile stores the effect and music volumes by name.
 */
namespace Assets.Scripts.Enums
{
    public enum Volume
    {
        Volume0,
        Volume25,
        Volume50,
        Volume75,
        Volume100
    }
}
