/*
 * Turns channels from 0 to 255 into a Color by dividing each by 255; 64 gives about 0.251.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Channels from 0 to 255.
        /// </summary>
        public static Color GetColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
