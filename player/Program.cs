/*
 * Builds the scene, runs one frame, then reads commands line by line from standard input until
 * input ends or Host asks to quit. Each line is split on spaces, echoed and handed to Run, and an
 * exception from a command prints only its message. After every command but look, the screen is
 * printed as text.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The host: builds the scene, runs the loop and takes typed commands, one a line, from
    /// standard input. After each command it prints the screen as text.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scene.Build();
            Host.Frame();
            Console.WriteLine("Commands: wait SECONDS, press NAME, tap X Y, key NAME, background, look.");
            string line;
            // QuitRequested is checked before ReadLine, so a quit caused by the last command ends
            // the loop without waiting for more input.
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> {0}", line.Trim());
                try
                {
                    Run(words);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    continue;
                }
                if (!Host.QuitRequested && words[0] != "look") Console.Write(Screen.Describe());
            }
        }

        private static void Run(string[] words)
        {
            // Press, tap, key and background break to the single Host.Frame below; wait and look
            // return without it.
            switch (words[0])
            {
                case "wait":
                    Host.Run(Number(words[1]));
                    return;
                case "press":
                    Console.Write(Screen.Press(words[1]));
                    break;
                case "tap":
                    Screen.Tap(new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "key":
                    Host.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "background":
                    Host.Broadcast("OnApplicationPause", true);
                    break;
                case "look":
                    Console.Write(Screen.Look());
                    return;
                default:
                    throw new ArgumentException("Unknown command: " + words[0]);
            }
            Host.Frame();
        }

        private static float Number(string word)
        {
            // With the invariant culture, "0.5" parses the same on any machine, and "0,5" fails.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
