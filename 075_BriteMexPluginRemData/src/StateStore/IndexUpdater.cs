/*
 * Finds where a frequency falls within a fixed array of cross frequencies. It also records the
 * first index logged for each frequency and hands the recorded pairs back as two parallel arrays.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    internal sealed class IndexUpdater
    {
        /// <summary>
        /// The caller's array is kept by reference, not copied.
        /// </summary>
        private readonly Int32[] _crossFrequencies;

        /// <summary>
        /// Maps frequency to index and keeps only the first index logged for each frequency.
        /// </summary>
        private readonly Dictionary<int, int> _loggedFreqsAndIndexes;

        /// <summary>
        /// Keys and Values of one Dictionary enumerate in matching order, so this array lines up
        /// position by position with GetLoggedIndexes.
        /// </summary>
        internal int[] GetLoggedFrequencies()
        {
            return _loggedFreqsAndIndexes.Keys.ToArray();
        }

        internal int[] GetLoggedIndexes()
        {
            return _loggedFreqsAndIndexes.Values.ToArray();
        }

        internal IndexUpdater(Int32[] crossFrequencies)
        {
            _crossFrequencies = crossFrequencies;
            _loggedFreqsAndIndexes = new Dictionary<int, int>();
        }

        /// <summary>
        /// Scans from destIx for the first cross frequency above freq and returns the slot before
        /// it. With {100, 200, 400} and destIx 0, freq 250 gives 1 and freq 500 gives -1 because no
        /// entry is above it. Freq 50 also gives -1, because it is below the first entry. A
        /// negative destIx throws on the array access.
        /// </summary>
        internal Int32 FindIndex(Int32 freq, Int32 destIx)
        {
            Int32 destStopIx = _crossFrequencies.Length;
            if (destIx >= _crossFrequencies.Length)
            {
                return -1;
            }

            for (Int32 n = destIx; n < destStopIx; n++)
            {
                if (freq < _crossFrequencies[n])
                {
                    return (n - 1);
                }
            }

            return -1;
        }

        /// <summary>
        /// A repeated frequency is ignored, so the first destIndex logged for it wins.
        /// </summary>
        internal void Log(Int16 frequency, Int32 destIndex)
        {
            if (_loggedFreqsAndIndexes.ContainsKey(frequency))
            {
                return;
            }

            _loggedFreqsAndIndexes[frequency] = destIndex;
        }
    }
}
