/*
 * An axis-aligned rectangle from Min to Max, used to clamp positions into its bounds; the Vector3
 * overload clamps x and y and keeps z.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers {
    public class Frame {
        public Frame(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public Vector2 Min { get; private set; }
        public Vector2 Max { get; private set; }

        public float Width { get { return Max.x - Min.x; } }
        public float Height { get { return Max.y - Min.y; } }

        /// <summary>
        /// Each axis is clamped on its own, with Min checked after Max, so where Min exceeds Max
        /// the result lands on Min. Example: Min (0,0), Max (10,5) and position (12,-3) give
        /// (10,0).
        /// </summary>
        public Vector2 Limit(Vector2 position)
        {
            var result = position;

            if (position.x > Max.x) result.x = Max.x;
            if (position.x < Min.x) result.x = Min.x;

            if (position.y > Max.y) result.y = Max.y;
            if (position.y < Min.y) result.y = Min.y;

            return result;
        }

        public Vector3 Limit(Vector3 position)
        {
            var result = Limit(new Vector2(position.x, position.y));

            return new Vector3(result.x, result.y, position.z);
        }
    }
}
