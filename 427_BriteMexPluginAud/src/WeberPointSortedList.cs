/*
 * Sorted list of WeberPoint values keyed by int. Clone adds a Clone of each point under the same
 * key. MaxCount is a static field set to 10, so an assignment to it applies to every instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public sealed class WeberPointSortedList : ObjectInterfaceSortedList<int, WeberPoint, IWeberPoint>, ICloneable
    {
        public static int MaxCount = 10;

        public object Clone()
        {
            WeberPointSortedList list = new WeberPointSortedList();
            foreach (KeyValuePair<int, WeberPoint> kvpair in this)
            {
                var point = (WeberPoint)kvpair.Value.Clone();
                list.Add(kvpair.Key, point);
            }
            return list;
        }
    }
}
