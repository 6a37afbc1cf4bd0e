using System.Text.RegularExpressions;

namespace Assets.Scripts.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Устанавливает локализованный текст для заданного виджета.
        /// </summary>
        /// <param name="label">Объект, чей текст устанавливается.</param>
        /// <param name="text">Текст, все подстроки %..% в котором заменяются на их переводы.</param>
        public static void SetLocalizedText(this UILabel label, string text)
        {
            // Captured before the text is assigned so it can be put back afterwards.
            var localScale = label.transform.localScale;

            var regex = new Regex("%.+?%");
            var matches = regex.Matches(text);

            // Each match, with its % signs, is the key passed to Localize, and every occurrence of
            // it in the text is replaced.
            foreach (Match match in matches)
            {
                text = text.Replace(match.Value, Localization.Localize(match.Value));
            }

            label.text = text;
            label.transform.localScale = localScale; // иначе виджет сжимается, с этим никак не разобрался.
        }
    }
}
