/*
 * Reads INI-style text line by line and turns each line into a callback carrying the section last
 * seen. Section headers update that section, key=value lines raise KeyValue and comma-separated
 * lines raise CommaSeparated. ParseLine tests these patterns in that fixed order and stops at the
 * first match; lines matching none are dropped without notice. FetchIniValues is a separate static
 * helper that scans a whole text for two numeric IDs.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace BriteMex.Kernel.Data.Noah
{
    internal class InifileParser
    {
        #region Events
        internal event KeyValueEventHandler KeyValue;
        internal event CommaSeparatedEventHandler CommaSeparated;
        #endregion Events

        /// <summary>
        /// Shared by every callback; null until the first header, and kept across Parse calls on
        /// the same instance.
        /// </summary>
        string section; // current section name

        #region Public Methods
        public void Parse(TextReader fin)
        {
            string line;

            // parse a line at a time
            while ((line = fin.ReadLine()) != null)
            {
                ParseLine(line);
            }
        }
        #endregion Public Methods
        #region Private Methods
        private void ParseLine(string str)
        {
            // ignore empty lines and comments (this simple rule handles both)
            if (str.Length == 0 || str[0] == '\'' || str[0] == ';') return;

            // section start?
            Regex rSection = new Regex(@"\[(?<section>.*?)\]");

            // The pattern is unanchored and tested before key=value, so for "a=[b]" the section
            // becomes "b" and no KeyValue is raised.
            if (rSection.IsMatch(str))
            {
                // a section start means the current section name must be updated
                section = rSection.Match(str).Groups["section"].Value;
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}", section));
                return;
            }

            // key=value
            Regex rKeyValue = new Regex(@"(?<key>\S+)=(?<value>.*)");

            // The greedy key backtracks to the last '=', so "k=v=w" gives key "k=v" and value "w".
            // Only the last non-space run before it is the key, so "a b=c" gives key "b".
            if (rKeyValue.IsMatch(str))
            {
                Match m = rKeyValue.Match(str);
                string key = m.Groups["key"].Value;
                string value = m.Groups["value"].Value;
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}", section, key, value));

                this.OnKeyValue(key, value);
                return;
            }
            // The first comma must come after index 0, so a line such as ",a,b" is ignored; Split
            // keeps empty fields, so "a,,b" yields three values.
            if (str.IndexOf(',') > 0)
            {
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}-{1}", section, str));

                string[] values = str.Split(new char[] { ',' });
                this.OnCommaSeparatedEventHandler(values);
                return;
            }
        }
        internal void OnKeyValue(string key, string value)
        {
            if (KeyValue != null)
            {
                this.KeyValue(this.section, key, value);
            }
        }

        internal void OnCommaSeparatedEventHandler(string[] values)
        {
            if (CommaSeparated != null)
            {
                this.CommaSeparated(this.section, values);
            }
        }

        internal static void FetchIniValues(TextReader fin, out short manufacturerId, out short localId)
        {
            string result = fin.ReadToEnd();
            // Each regex takes the first match anywhere in the text, and '.' stops at a line end.
            // A missing key yields -1, while a non-numeric or out-of-range value makes
            // Convert.ToInt16 throw.
            Regex rInfoCode = new Regex(@"ManufacturerID=(?<id>.*)");
            if (rInfoCode.IsMatch(result))
            {
                string manuID = rInfoCode.Match(result).Groups["id"].Value;
                manufacturerId = Convert.ToInt16(manuID);
            }
            else
            {
                manufacturerId = -1;
            }

            Regex localIdRegex = new Regex(@"LocalID=(?<id>.*)");
            if (localIdRegex.IsMatch(result))
            {
                string localIdString = localIdRegex.Match(result).Groups["id"].Value;
                localId = Convert.ToInt16(localIdString);
            }
            else
            {
                localId = -1;
            }
        }

        #endregion Private Methods

    }
}
