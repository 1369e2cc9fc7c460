/*
 * Small text helpers shared by the app.
 */
namespace Abundance
{
    public static class Helpers
    {
        /// <summary>
        /// "messages" gives "Messages".
        /// </summary>
        public static string UcFirst(string text)
        {
            // Null or empty text is returned unchanged, so text[0] is never read out of range.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
