/*
 * Sorted list of MldPoint values keyed by MLDKeyPoint, so points order by frequency and then by
 * mode. MaxCount reports 24. Clone clones each value but reuses the original key objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public sealed class MLDPointSortedList : ObjectInterfaceSortedList<MLDKeyPoint, MldPoint, IMldPoint>, ICloneable
    {
        public int MaxCount
        {
            get { return 24; }
        }

        public object Clone()
        {
            MLDPointSortedList list = new MLDPointSortedList();
            foreach (KeyValuePair<MLDKeyPoint, MldPoint> kvpair in this)
            {
                var point = (MldPoint)kvpair.Value.Clone();
                list.Add(kvpair.Key, point);
            }
            return list;
        }
    }
}
