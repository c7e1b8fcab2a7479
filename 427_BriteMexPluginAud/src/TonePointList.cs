/*
 * Ordered list of TonePoint values with a reported MaxCount of 24. Clone copies the list point by
 * point, so no TonePoint is shared with the original.
 */
using System;
using System.Xml.Serialization;

using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public sealed class TonePointList : ObjectInterfaceList<TonePoint, ITonePoint>, ICloneable
    {
        public int MaxCount
        {
            get { return 24; }
        }

        public object Clone()
        {
            TonePointList list = new TonePointList();
            foreach (TonePoint point in this)
            {
                TonePoint clonePoint = (TonePoint)point.Clone();
                list.Add(clonePoint);
            }
            return list;
        }
    }
}
