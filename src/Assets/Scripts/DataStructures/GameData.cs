/*
 * A struct holding one game's state, start time, score, target flag and count of bubbles created.
 */
using Assets.Scripts.Enums;

namespace Assets.Scripts.DataStructures
{
    public struct GameData
    {
        public GameState State;
        public float StartTime;
        public int Score;
        public bool ShowTarget;
        public int BubblesCreated;
    }
}
