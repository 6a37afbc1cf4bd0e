/*
 * Casts a ray from a screen point into the scene and returns the first transform it hits, or null
 * when nothing is hit.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class RaycastHelper
    {
        public static Transform GetHitedTransform()
        {
            // Single throws unless exactly one camera is named Camera. The ray starts at the
            // current mouse position.
            var ray = Finder.FindObjectsOfType<Camera>()
                            .Single(i => i.name == "Camera")
                            .ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            return Physics.Raycast(ray, out hit, Mathf.Infinity) ? hit.transform : null;
        }

        public static Transform GetHitedTransform(int layerMask)
        {
            var ray = Finder.FindObjectsOfType<Camera>()
                            .Single(i => i.name == "Camera")
                            .ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            // The argument is a layer index, not a mask: 1 << layerMask turns it into a mask, so
            // passing 8 tests only layer 8 (mask 256).
            return Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << layerMask) ? hit.transform : null;
        }

        public static Transform GetHitedTransform(Vector3 position)
        {
            var ray = CameraHelper.Current.ScreenPointToRay(position);

            RaycastHit hit;

            return Physics.Raycast(ray, out hit, Mathf.Infinity) ? hit.transform : null;
        }
    }
}
