using System;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class Contract
    {
        public static void Assert(bool condition)
        {
            Assert(condition, "Contract failed.");
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition) throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Logs the exception, puts the game into the Error state and opens the error dialog.
        /// </summary>
        public static void Hang(Exception exception)
        {
            Debug.Log(exception);
            Finder.FindObjectOfType<Game>().State = GameState.Error;
            Finder.FindObjectOfType<InterfaceManager>().ShowError(exception);
        }
    }
}
