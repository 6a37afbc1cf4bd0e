/*
 * Reports whether the Escape key was released this frame, via Input.GetKeyUp.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers {
    public static class InputHelper {
        public static bool EscapeKeyUp { get { return Input.GetKeyUp(KeyCode.Escape); } }
    }
}
