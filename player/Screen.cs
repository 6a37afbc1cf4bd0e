using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the player sees and touches, as text: the displayed panels with their labels and
    /// buttons, the labels outside the panels, the bubbles; presses and taps.
    /// </summary>
    public static class Screen
    {
        public static string Describe()
        {
            var text = new StringBuilder();
            foreach (var panel in Finder.FindObjectsOfType<TweenPanel>().Where(i => i.Displayed))
            {
                text.AppendFormat("[{0}{1}]", panel.name, Marks(panel.gameObject));
                foreach (var label in panel.GetComponentsInChildren<UILabel>().Where(i => PanelOf(i.transform) == panel && i.text != string.Empty))
                    text.AppendFormat(" \"{0}\"", Flat(label.text));
                foreach (var button in Buttons().Where(i => PanelOf(i.transform) == panel))
                    text.AppendFormat(" <{0}{1}{2}>", button.name, Marks(button), button.GetComponent<UIButton>() == null || button.GetComponent<UIButton>().isEnabled ? string.Empty : " locked");
                text.AppendLine();
            }
            foreach (var label in Finder.FindObjectsOfType<UILabel>().Where(i => PanelOf(i.transform) == null))
                text.AppendFormat("[{0}] \"{1}\"{2}", label.transform.parent.name, Flat(label.text), Environment.NewLine);
            return text.ToString();
        }

        public static string Look()
        {
            var text = new StringBuilder();
            foreach (var bubble in Game.Pool)
                text.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} ({2:0.00}, {3:0.00}){4}", bubble.Type, bubble.Ability, bubble.transform.position.x, bubble.transform.position.y, Environment.NewLine);
            return text.AppendFormat("{0} bubbles{1}", Game.Pool.Count, Environment.NewLine).ToString();
        }

        /// <summary>
        /// A finger down and up on the active button of that name; refused while it is disabled.
        /// </summary>
        public static string Press(string name)
        {
            var button = Buttons().FirstOrDefault(i => i.name == name);
            if (button == null) return string.Format("No active button {0}.{1}", name, Environment.NewLine);
            var uiButton = button.GetComponent<UIButton>();
            if (uiButton != null && !uiButton.isEnabled) return string.Format("{0} is locked.{1}", name, Environment.NewLine);
            button.SendMessage("OnPress", true);
            button.SendMessage("OnPress", false);
            return string.Empty;
        }

        /// <summary>
        /// A finger on that world point of the field, in the next frame.
        /// </summary>
        public static void Tap(Vector2 world)
        {
            var viewport = CameraHelper.Current.WorldToViewportPoint(world);
            Host.Click(new Vector3(viewport.x * UnityEngine.Screen.width, viewport.y * UnityEngine.Screen.height));
        }

        private static GameObject[] Buttons()
        {
            return Finder.FindObjectsOfType<GameButton>().Select(i => i.gameObject).Distinct().ToArray();
        }

        private static TweenPanel PanelOf(Transform transform)
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<TweenPanel>() != null) return t.GetComponent<TweenPanel>();
            return null;
        }

        /// <summary>
        /// How many of its own stars are gold, and for a level button whether the game made its
        /// background green: the current level.
        /// </summary>
        private static string Marks(GameObject go)
        {
            var stars = go.GetComponentsInChildren<UISprite>().Where(i => i.transform.parent == go.transform && i.name.StartsWith("Star")).ToList();
            if (stars.Count == 0) return string.Empty;
            var button = go.GetComponent<GameButton>();
            var current = button != null && button.Background.color.Equals(GameColor.Green);
            return string.Format(" {0}/{1} stars{2}", stars.Count(i => i.spriteName == "StarGold"), stars.Count, current ? " current" : string.Empty);
        }

        /// <summary>
        /// One line, with the colour markup kept.
        /// </summary>
        private static string Flat(string text)
        {
            return text.Replace("\r", string.Empty).Replace("\n", " / ");
        }
    }
}
