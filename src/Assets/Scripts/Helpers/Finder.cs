/*
 * Typed wrappers over Unity's Object.FindObjectOfType and FindObjectsOfType that cast the untyped
 * results through object to T.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers {
    public static class Finder {
        public static T FindObjectOfType<T>()
        {
            return (T)(object)Object.FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>()
        {
            return (T[])(object)Object.FindObjectsOfType(typeof(T));
        }
    }
}
