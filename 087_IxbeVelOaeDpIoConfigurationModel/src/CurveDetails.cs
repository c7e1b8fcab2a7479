/*
 * Identifies a curve by its index plus a timestamp; equality requires both to match exactly.
 */
using System;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    public class CurveDetails : IEquatable<CurveDetails>
    {
        public int CurveIndex { get; private set; }
        public DateTime TimeStamp { get; private set; }

        public CurveDetails(int curveIndex, DateTime timeStamp)
        {
            CurveIndex = curveIndex;
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// Returns false for null, and a different timestamp, even by one tick, makes two otherwise
        /// identical curves unequal.
        /// </summary>
        public bool Equals(CurveDetails other)
        {
            if (other != null &&
                other.CurveIndex == CurveIndex &&
                other.TimeStamp == TimeStamp)
            {
                return true;
            }

            return false;
        }
    }
}
