using System;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// Port traffic as a log line: at most maxChars characters, control and binary bytes as '.'.
    /// </summary>
    internal static class LoggingString
    {
        public static string GetLoggingString(char[] chars, int start, int length, int maxChars)
        {
            var text = new char[Math.Min(length, maxChars)];
            for (int i = 0; i < text.Length; i++)
            {
                char c = chars[start + i];
                text[i] = c >= ' ' && c < 127 ? c : '.';
            }
            return new string(text) + (length > maxChars ? "..." : "");
        }

        public static string GetLoggingString(string text, int maxChars)
        {
            return text == null ? "" : GetLoggingString(text.ToCharArray(), 0, text.Length, maxChars);
        }
    }
}
