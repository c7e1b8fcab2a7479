/*
 * Groups tone points into lists keyed by their Freq1 cast to int, and deep-copies the whole
 * structure in Clone. Add(ITonePoint) creates the list for a frequency the first time that
 * frequency appears. It then stores a new TonePoint built from the incoming point, so the caller's
 * instance is never placed in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public sealed class ABLBCurvesSortedList : ObjectInterfaceSortedList<int, TonePointList, IList<ITonePoint>>, ICloneable
    {
        /// <summary>
        /// Each list is copied through TonePointList.Clone, which clones every point, so the result
        /// shares no lists or points with this one.
        /// </summary>
        public object Clone()
        {
            ABLBCurvesSortedList list = new ABLBCurvesSortedList();
            foreach (KeyValuePair<int, TonePointList> kvp in this)
            {
                var point = (TonePointList)kvp.Value.Clone();
                list.Add(kvp.Key, point);
            }
            return list;
        }

        public void Add(ITonePoint tonePoint)
        {
            if (!this.ContainsKey((int)tonePoint.Freq1))
            {
                this.Add((int)tonePoint.Freq1, new TonePointList());
            }
            this[(int)tonePoint.Freq1].Add(new TonePoint(tonePoint));
        }

        public void AddRange(TonePointList tonePoints)
        {
            // Each element passes through Add(ITonePoint), so the points are regrouped by
            // frequency rather than kept as one list.
            foreach(TonePoint tp in tonePoints)
                this.Add(tp);
        }
    }
}
