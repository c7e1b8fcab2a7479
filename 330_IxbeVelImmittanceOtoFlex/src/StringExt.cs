/*
 * Word-wraps text into at most maxLines lines no longer than maxLength, breaking at whitespace
 * where possible and treating existing newlines as forced breaks.
 */
using System.Collections.Generic;
using System;

namespace IxbeVel.Immittance.OtoFlex
{
    public static class StringExt
    {
        public static string Wrap(this string str, int maxLength, int maxLines)
        {
            return Wrap(str, maxLength, maxLines, "");
        }

        public static string Wrap(this string str, int maxLength, int maxLines, string prefix)
        {
            if (string.IsNullOrEmpty(str))
                return "";
            if (maxLength <= 0)
                return prefix + str;

            var strings = new List<string>();

            foreach (var line in str.Split(("\n".ToCharArray())))
            {
                var tmpStr = line.Trim();

                // The do-while runs at least once, so an empty input line still adds one empty
                // output line.
                do
                {
                    var partial = GetLine(tmpStr, maxLength - prefix.Length);
                    strings.Add(partial);
                    // Stops once the line cap is reached; the check after this loop then ends the
                    // outer loop too, dropping the rest of the text.
                    if (strings.Count >= maxLines)
                        break;

                    if (partial.Length <= tmpStr.Length)
                        tmpStr = tmpStr.Substring(partial.Length).Trim();
                }
                while (tmpStr.Length > 0);

                if (strings.Count >= maxLines)
                    break;
            }

            // The join inserts prefix only between lines, not before the first.
            return string.Join(("\n" + prefix), strings.ToArray());
        }

        /// <summary>
        /// Scans back from maxLength for whitespace and cuts there, or cuts hard at maxLength if
        /// there is none. Example: "hello big world" with width 9 finds a space at index 9 and
        /// returns "hello big".
        /// </summary>
        private static string GetLine(string str, int maxLength)
        {
            if (str.Length <= maxLength)
                return str;

            for (var pos = maxLength; pos >= 0; pos--)
            {
                if (Char.IsWhiteSpace(str[pos]))
                    return str.Substring(0, pos).TrimEnd();
            }

            return str.Substring(0, maxLength);
        }
    }
}
