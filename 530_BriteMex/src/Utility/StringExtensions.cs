namespace BriteMex.Utility
{
    /// <summary>
    /// String helpers as extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text before the last occurrence of separator, e.g. @"C:\Suite\App.exe" and '\\'
        /// give @"C:\Suite"; the text itself when separator does not occur.
        /// </summary>
        public static string SkipSuffix(this string text, char separator)
        {
            int last = text.LastIndexOf(separator);
            return last < 0 ? text : text.Substring(0, last);
        }
    }
}
