/*
 * Maps frequencies to TwoInts warble settings, with Int1 read as depth and Int2 as rate. There are
 * 11 fixed frequencies, from 125 to 8000. A lookup by any frequency first picks a key from
 * Frequencies through NumberUtil, so the table needs the picked key.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    public class WarbleTable : SerializableDictionary<int, TwoInts, WarbleTableEntryKVP>
    {
        public WarbleTable()
        {
        }

        /// <summary>
        /// Replaces this table's contents with the entries of warbleTable. Unlike Clone, it adds
        /// each value as it stands rather than calling Clone on it.
        /// </summary>
        public void Initialize(WarbleTable warbleTable)
        {
            this.Clear();
            foreach (var item in warbleTable)
            {
                this.Add(item.Key, item.Value);
            }
        }

        public const int Freq1 = 125;
        public const int Freq2 = 250;
        public const int Freq3 = 500;
        public const int Freq4 = 750;
        public const int Freq5 = 1000;
        public const int Freq6 = 1500;
        public const int Freq7 = 2000;
        public const int Freq8 = 3000;
        public const int Freq9 = 4000;
        public const int Freq10 = 6000;
        public const int Freq11 = 8000;

        /// <summary>
        /// Lists the table keys in ascending order, and both lookups search this list.
        /// </summary>
        public static readonly int[] Frequencies = { Freq1, Freq2, Freq3, Freq4, Freq5, Freq6, Freq7, Freq8, Freq9, Freq10, Freq11 };

        /// <summary>
        /// Adds 5 and 5 for each of the 11 frequencies. It does not clear first, so the table
        /// should be empty before the call.
        /// </summary>
        public void SetToDefault()
        {
            this.Add(Freq1, new TwoInts(5, 5));
            this.Add(Freq2, new TwoInts(5, 5));
            this.Add(Freq3, new TwoInts(5, 5));
            this.Add(Freq4, new TwoInts(5, 5));
            this.Add(Freq5, new TwoInts(5, 5));
            this.Add(Freq6, new TwoInts(5, 5));
            this.Add(Freq7, new TwoInts(5, 5));
            this.Add(Freq8, new TwoInts(5, 5));
            this.Add(Freq9, new TwoInts(5, 5));
            this.Add(Freq10, new TwoInts(5, 5));
            this.Add(Freq11, new TwoInts(5, 5));
        }

        /// <summary>
        /// Builds a new table, calling Clone on each TwoInts value.
        /// </summary>
        public WarbleTable Clone()
        {
            WarbleTable warbleTable = new WarbleTable();
            foreach (var kvp in this)
            {
                warbleTable.Add(kvp.Key, kvp.Value.Clone());
            }

            return warbleTable;
        }

        /// <summary>
        /// Depth and rate are looked up separately, but with the same frequency, so both use the
        /// same key.
        /// </summary>
        public TwoInts GetDepthAndRate(int frequency)
        {
            int depth = this.GetDepth(frequency);
            int rate = this.GetRate(frequency);
            return new TwoInts(depth, rate);
        }

        private int GetDepth(int frequency)
        {
            int nearestLowerInt = NumberUtil.GetNearestLowerInt(frequency, Frequencies);
            return this[nearestLowerInt].Int1;
        }

        private int GetRate(int frequency)
        {
            int nearestLowerInt = NumberUtil.GetNearestLowerInt(frequency, Frequencies);
            return this[nearestLowerInt].Int2;
        }
    }
}
