/*
 * Three physics quality levels. Profile saves the chosen name, and Medium is the default.
 */
namespace Assets.Scripts.Enums
{
    public enum PhysXQuality
    {
        Low,
        Medium,
        High
    }
}
