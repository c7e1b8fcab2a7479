/*
 * Trims strings by one character or around a delimiter; the delimiter helpers return the input
 * unchanged when the delimiter is absent.
 */
using System;


namespace BriteMex.Diagnostics
{
    public static class DiagnosticsStringUtil
    {
        /// <summary>
        /// The string must be non-empty; for an empty one Substring gets length -1 and throws.
        /// </summary>
        public static string SkipLastChar(string s)
        {
            return s.Substring(0, s.Length - 1);
        }


        /// <summary>
        /// Keeps the delimiter itself: "a:b:c" with ':' gives "a:".
        /// </summary>
        public static string SkipLongSuffix(string s, char skipEverythingAfterThis)
        {
            int delimiter = s.IndexOf(skipEverythingAfterThis);
            if(delimiter >= 0)
            {
                return s.Substring(0, delimiter + 1);
            }

            // Delimiter not found. Return original string.
            return s;
        }


        /// <summary>
        /// Keeps the delimiter unless skipDelimiter is true: "key=val" with "=" gives "=val", or
        /// "val" when skipping.
        /// </summary>
        public static string SkipShortPrefix(string s, string skipEverythingBeforeThis, bool skipDelimiter = false)
        {
            int delimiter = s.IndexOf(skipEverythingBeforeThis, StringComparison.InvariantCulture);
            int delimiterLength = skipDelimiter ? skipEverythingBeforeThis.Length : 0;
            int startIndex = delimiter + delimiterLength;
            if (delimiter >= 0)
            {
                return s.Substring(startIndex, s.Length - startIndex);
            }

            // Delimiter not found. Return original string.
            return s;            
        }
        
    }
}
