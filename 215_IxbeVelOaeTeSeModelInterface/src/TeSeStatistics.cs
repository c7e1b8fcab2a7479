/*
 * Wraps a band-to-statistics dictionary, supporting lookup by TeSeBand and enumeration of the
 * stored statistics in the dictionary's own order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSeStatistics : IEnumerable<TeSeBandStatistics>
    {
        IDictionary<TeSeBand, TeSeBandStatistics> dictionary;

        public TeSeStatistics(IDictionary<TeSeBand, TeSeBandStatistics> statistics)
        {
            // Keeps the caller's dictionary itself, not a copy, so later changes to it show
            // through.
            dictionary = statistics;
        }

        [DataMember()]
        public TeSeBandStatistics this[TeSeBand band] => dictionary[band];

        public IEnumerator GetEnumerator()
        {
            foreach (var s in dictionary.Values)
            {
                yield return s;
            }
        }

        IEnumerator<TeSeBandStatistics> IEnumerable<TeSeBandStatistics>.GetEnumerator()
        {
            foreach (var s in dictionary.Values)
            {
                yield return s;
            }
        }
    }
}
