using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class CameraHelper
    {
        /// <summary>
        /// The camera named "MainCamera".
        /// </summary>
        public static Camera Current
        {
            get { return Finder.FindObjectsOfType<Camera>().Single(i => i.name == "MainCamera"); }
        }

        /// <summary>
        /// Centres the camera on the frame and sizes it so that the whole frame fits the screen.
        /// </summary>
        public static void SetOrthographicCamera(Frame frame)
        {
            var camera = Current;
            var centre = 0.5f * (frame.Min + frame.Max);
            camera.orthographic = true;
            camera.transform.position = new Vector3(centre.x, centre.y, camera.transform.position.z);
            camera.orthographicSize = Mathf.Max(frame.Height / 2, frame.Width / 2 / camera.aspect);
        }
    }
}
