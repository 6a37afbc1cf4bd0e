/*
 * An Exception subclass whose only constructor takes a message.
 */
using System;

namespace Assets.Scripts {
    public class HighscoresException : Exception {
        public HighscoresException(string message) : base(message)
        {
        }
    }
}
