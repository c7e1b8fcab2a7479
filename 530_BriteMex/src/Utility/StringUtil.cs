using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BriteMex.Utility
{
    /// <summary>
    /// Helpers for strings.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// The value of key in a table of name/value rows (e.g. the attributes of a report tag);
        /// names are compared without case. Empty when key is not in the table.
        /// </summary>
        public static string Lookup(string key, string[,] pairs)
        {
            if (pairs != null)
            {
                for (int row = 0; row < pairs.GetLength(0); row++)
                {
                    if (string.Equals(pairs[row, 0], key, StringComparison.OrdinalIgnoreCase))
                        return pairs[row, 1] ?? string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads a time as seconds, "m:ss" or "h:mm:ss", into seconds.
        /// </summary>
        public static bool TryParseTimeString(string text, out double seconds)
        {
            seconds = 0;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            double value = 0;
            foreach (string part in text.Trim().Split(':'))
            {
                double number;
                if (!double.TryParse(part, NumberStyles.Float, CultureInfo.CurrentCulture, out number) || number < 0)
                    return false;
                value = value * 60 + number;
            }
            seconds = value;
            return true;
        }

        /// <summary>
        /// 1 gives "A", 2 "B", ..., 26 "Z", 27 "AA".
        /// </summary>
        public static string Int2UpperCaseLetter(int number)
        {
            var letters = new StringBuilder();
            for (; number > 0; number = (number - 1) / 26)
                letters.Insert(0, (char)('A' + (number - 1) % 26));
            return letters.ToString();
        }

        /// <summary>
        /// Asks the user for a file to save to; null when cancelled.
        /// </summary>
        public static string GetFileName(string defaultExtension, string filter)
        {
            using (var dialog = new SaveFileDialog { DefaultExt = defaultExtension, Filter = filter, AddExtension = true })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// A readable stream holding the text in UTF-8.
        /// </summary>
        public static Stream GetStreamFrom(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The first whole number in the text, e.g. 3 for "List 3 (Form B)"; null when there is none.
        /// </summary>
        public static int? GetFirstInteger(string text)
        {
            Match match = Regex.Match(text, @"\d+");
            int value;
            if (match.Success && int.TryParse(match.Value, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                return value;
            return null;
        }
    }
}
