/*
 * Sorted list of TonePoint values keyed by int, reporting a MaxCount of 24. Clone adds a Clone of
 * each point under the same key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public sealed class TonePointSortedList : ObjectInterfaceSortedList<int, TonePoint, ITonePoint>, ICloneable
    {
        public int MaxCount
        {
            get { return 24; }
        }

        public object Clone()
        {
            TonePointSortedList list = new TonePointSortedList();
            foreach (KeyValuePair<int, TonePoint> kvpair in this)
            {
                var clonepoint = (TonePoint)kvpair.Value.Clone();
                list.Add(kvpair.Key, clonepoint);
            }
            return list;
        }
    }
}
