/*
 * Four fixed colours, built fresh on each read. Screen.Marks compares a level button's background
 * with Green to mark the current level.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class GameColor
    {
        public static Color Red { get { return ColorHelper.GetColor(255, 64, 64, 255); } }
        public static Color Green { get { return ColorHelper.GetColor(64, 200, 64, 255); } }
        public static Color Blue { get { return ColorHelper.GetColor(64, 128, 255, 255); } }
        public static Color Yellow { get { return ColorHelper.GetColor(255, 220, 64, 255); } }
    }
}
