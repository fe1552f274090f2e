namespace Utility.StringExtentions
{
    public enum Colors
    {
        fuchsia
    }

    public static class StringExtentions
    {
        /// <summary>
        /// Wraps the text in a rich-text colour tag, for coloured console logs.
        /// </summary>
        public static string SetColor(this string text, Colors color)
        {
            return "<color=" + color + ">" + text + "</color>";
        }
    }
}
