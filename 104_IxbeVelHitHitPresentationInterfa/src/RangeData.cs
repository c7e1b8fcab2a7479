/*
 * Serializable holder for an integer lower and upper bound, each set independently.
 */
using System;

namespace IxbeVel.Hit.HitPresentation.Interface
{
    [Serializable]
    public class RangeData
    {
        public int LowerBound { get; set; }
        public int UpperBound { get; set; }
    }
}
