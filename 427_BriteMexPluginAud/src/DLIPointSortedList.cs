/*
 * Sorted list of DLIPoint values keyed by int. MaxCount only reports a fixed capacity of 24. Clone
 * builds a new list holding a Clone of each point under the same key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public sealed class DLIPointSortedList : ObjectInterfaceSortedList<int, DLIPoint, IDLIPoint>, ICloneable
    {
        public int MaxCount
        {
            get { return 24; }
        }

        public object Clone()
        {
            DLIPointSortedList list = new DLIPointSortedList();
            foreach (KeyValuePair<int, DLIPoint> kvpair in this)
            {
                DLIPoint point = (DLIPoint)kvpair.Value.Clone();
                list.Add(kvpair.Key, point);
            }
            return list;
        }
    }
}
