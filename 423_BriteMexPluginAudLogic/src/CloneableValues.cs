/*
 * Four small holders pack a string, int or DateTime into an ICloneable payload. Each Clone builds
 * a new holder from the same values, and strings and DateTimes cannot be changed, so a copy shares
 * nothing mutable with its source.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic
{
    // The small values a kernel data change carries to its update delegate (comment edits and deletions of QuickSIN and lip-reading tests).

    public sealed class StringAndInt : ICloneable
    {
        /// <summary>
        /// A null string is kept as given, and Clone carries the null over to the copy.
        /// </summary>
        public StringAndInt(string theString, int theInt)
        {
            TheString = theString;
            TheInt = theInt;
        }

        public string TheString { get; private set; }
        public int TheInt { get; private set; }

        /// <summary>
        /// The setters are private, so a holder never changes after construction and a clone stays
        /// equal to its source.
        /// </summary>
        public object Clone() { return new StringAndInt(TheString, TheInt); }
    }

    public sealed class CloneableInt : ICloneable
    {
        public CloneableInt(int value) { Int = value; }

        public int Int { get; private set; }

        public object Clone() { return new CloneableInt(Int); }
    }

    public sealed class StringAndDateTime : ICloneable
    {
        public StringAndDateTime(string theString, DateTime theDateTime)
        {
            TheString = theString;
            TheDateTime = theDateTime;
        }

        public string TheString { get; private set; }
        public DateTime TheDateTime { get; private set; }

        public object Clone() { return new StringAndDateTime(TheString, TheDateTime); }
    }

    public sealed class CloneableDateTime : ICloneable
    {
        public CloneableDateTime(DateTime dateTime) { DateTime = dateTime; }

        public DateTime DateTime { get; private set; }

        public object Clone() { return new CloneableDateTime(DateTime); }
    }
}
