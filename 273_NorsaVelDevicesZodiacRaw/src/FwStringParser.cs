using System.Collections.Generic;
using System.Text;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// The text of the Zodiac command protocol: a record is its words separated by spaces and ended
    /// by ';'; a word in double quotes may hold spaces.
    /// </summary>
    public static class FwStringParser
    {
        /// <summary>
        /// The words of the text; with removeQuotes the quotes around a quoted word are dropped.
        /// A trailing ';' ends the text.
        /// </summary>
        public static string[] SplitQuoted(string text, bool removeQuotes = true)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, inWord = false;
            foreach (char c in text ?? string.Empty)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                    if (!removeQuotes)
                        word.Append(c);
                }
                else if (!quoted && (c == ' ' || c == ';' || c == '\r' || c == '\n'))
                {
                    if (inWord)
                        words.Add(word.ToString());
                    word.Clear();
                    inWord = false;
                    if (c == ';')
                        break;
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
                words.Add(word.ToString());
            return words.ToArray();
        }

        /// <summary>
        /// What follows the reply prefix, without the separating space and the final ';'.
        /// "STATE 6;" with prefix "STATE" gives "6"; "ACK;" with "ACK" gives "".
        /// </summary>
        public static string GetReplyLoad(string reply, string replyPrefix)
        {
            string load = (reply ?? string.Empty).TrimEnd('\r', '\n');
            if (load.EndsWith(";"))
                load = load.Substring(0, load.Length - 1);
            if (!string.IsNullOrEmpty(replyPrefix) && load.StartsWith(replyPrefix))
                load = load.Substring(replyPrefix.Length);
            return load.TrimStart(' ');
        }
    }
}
