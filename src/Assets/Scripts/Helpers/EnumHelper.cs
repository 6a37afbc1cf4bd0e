/*
 * Translates game enums into the values other code needs: resource paths under Audio/ for sound
 * effects and music tracks, and float settings for volume, physics step length and light
 * brightness. Each overload is a plain switch with one case per listed member. Any value outside
 * those cases throws ArgumentException, so a new enum member needs a case here before it is passed
 * in.
 */
using System;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Helpers {
    public class EnumHelper {
        /// <summary>
        /// Builds each sound effect path from a fixed Audio/ prefix and a name for that effect.
        /// </summary>
        public static string GetEnumDescription(AudioEffect audioEffect)
        {
            switch (audioEffect) {
            case AudioEffect.BubblePop:
                return "Audio/Pop";
            case AudioEffect.BubbleBoom:
                return "Audio/Boom";
            case AudioEffect.Bomb:
                return "Audio/Bomb";
            case AudioEffect.Skull:
                return "Audio/Skull";
            case AudioEffect.Gift:
                return "Audio/Gift";
            case AudioEffect.Crystal:
                return "Audio/Crystal";
            case AudioEffect.Holyshit:
                return "Audio/Holyshit";
            default:
                throw new ArgumentException();
            }
        }

        public static string GetEnumDescription(AudioTrack audioTrack)
        {
            switch (audioTrack)
            {
                case AudioTrack.Jumper:
                    return "Audio/Waterflame - Jumper";
                case AudioTrack.YouAndMe:
                    return "Audio/Waterflame - You and me";
                case AudioTrack.TimeMachine:
                    return "Audio/Waterflame – Time Machine";
                case AudioTrack.Headdy:
                    return "Audio/Waterflame – Headdy the hero Remix";
                case AudioTrack.Cats:
                    return "Audio/Waterflame – Cats!";
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Volume steps map linearly to a fraction from 0 to 1, e.g. Volume75 gives 0.75.
        /// </summary>
        public static float GetEnumDescription(Volume volume)
        {
            switch (volume)
            {
                case Volume.Volume0:
                    return 0;
                case Volume.Volume25:
                    return 0.25f;
                case Volume.Volume50:
                    return 0.5f;
                case Volume.Volume75:
                    return 0.75f;
                case Volume.Volume100:
                    return 1f;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// The values are step lengths in seconds. Engine.SetPerformance writes them to
        /// Time.fixedDeltaTime, so Low gives 25 physics steps a second and High gives 50.
        /// </summary>
        public static float GetEnumDescription(PhysXQuality physXQuality)
        {
            switch (physXQuality) {
            case PhysXQuality.Low:
                return 0.04f;
            case PhysXQuality.Medium:
                return 0.03f;
            case PhysXQuality.High:
                return 0.02f;
            default:
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Maps the five steps to 0.25 through 0.75 in increments of 0.125. Engine.SetBrightness
        /// uses the result as the directional light's intensity, so Brightness0 still leaves the
        /// light at 0.25.
        /// </summary>
        public static float GetEnumDescription(Brightness volume)
        {
            switch (volume) {
            case Brightness.Brightness0:
                return 0.25f;
            case Brightness.Brightness25:
                return 0.375f;
            case Brightness.Brightness50:
                return 0.5f;
            case Brightness.Brightness75:
                return 0.625f;
            case Brightness.Brightness100:
                return 0.75f;
            default:
                throw new ArgumentException();
            }
        }

    }
}
