/*
 * Rotates a transform about z so its up axis points along a 2D direction, either at once or
 * through a TweenRotation over a duration.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers {
    public static class RotationHelper {
        public static void LookAt(Transform transform, Vector2 direction)
        {
            // The vector is the transform's position minus the given point, so the up axis ends up
            // pointing away from that point.
            RotateByDirection(transform, (Vector2) transform.position - direction);
        }

        public static void RotateByDirection(Transform transform, Vector2 direction)
        {
            if (direction == Vector2.zero) return;

            // Vector3.Angle is unsigned (0 to 180), so the sign of x picks the side: direction
            // (1,0) gives -90, turning up toward +x.
            var angle = Vector3.Angle(Vector3.up, direction)*-Mathf.Sign(direction.x);

            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        public static void RotateByDirectionTween(Transform transform, Vector2 direction, float duration)
        {
            if (direction == Vector2.zero) return;

            var angle = Vector3.Angle(Vector3.up, direction)*-Mathf.Sign(direction.x);

            TweenRotation.Begin(transform.gameObject, duration, Quaternion.Euler(0, 0, angle));
        }
    }
}
