/*
 * Sorted list of SisiPoint values keyed by int. MaxCount reports 11. Clone adds a MemberwiseClone
 * of each point under the same key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public sealed class SisiPointSortedList : ObjectInterfaceSortedList<int, SisiPoint, ISisiPoint>, ICloneable
    {
        public int MaxCount
        {
            get { return 11; }
        }

        public object Clone()
        {
            SisiPointSortedList list = new SisiPointSortedList();
            foreach (KeyValuePair<int, SisiPoint> kvpair in this)
            {
                SisiPoint point = (SisiPoint)kvpair.Value.Clone();
                list.Add(kvpair.Key, point);
            }
            return list;
        }
    }
}
