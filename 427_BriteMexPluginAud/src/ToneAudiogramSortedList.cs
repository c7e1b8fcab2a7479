/*
 * Sorted list of ToneAudiogramData values keyed by IMeasCond. Clone rebuilds the list from cloned
 * values and takes each key from the clone's MeasCond rather than from the original key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public sealed class ToneAudiogramSortedList : ObjectInterfaceSortedList<IMeasCond, ToneAudiogramData, IToneAudiogram>, ICloneable
    {
        /// <summary>
        /// Hides the base ToList and calls the base generic version with this list's three type
        /// arguments fixed.
        /// </summary>
        public new static List<IToneAudiogram> ToList(IEnumerable<IToneAudiogram> toneAudiograms)
        {
            return ObjectInterfaceSortedList<IMeasCond, ToneAudiogramData, IToneAudiogram>.ToList<IMeasCond, ToneAudiogramData, IToneAudiogram>(toneAudiograms);
        }

        public object Clone()
        {
            ToneAudiogramSortedList list = new ToneAudiogramSortedList();
            foreach (ToneAudiogramData toneAudiogram in this.Values)
            {
                ToneAudiogramData clone = (ToneAudiogramData)toneAudiogram.Clone();
                // A value stored under a key other than its own MeasCond is re-keyed by its
                // MeasCond in the clone.
                list.Add(clone.MeasCond, clone);
            }
            return list;
        }
    }
}
