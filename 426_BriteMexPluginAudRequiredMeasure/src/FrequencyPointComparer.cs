/*
 * Treats two frequency points as equal when their Frequency values match, ignoring the flags, so
 * sets and Distinct collapse points by frequency alone.
 */
using System.Collections.Generic;


namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public sealed class FrequencyPointComparer : IEqualityComparer<FrequencyPoint> {
        #region IEqualityComparer interface implementation

        public bool Equals (FrequencyPoint x, FrequencyPoint y) {
            // The reference check covers two nulls and the same instance before the null test
            // below.
            if (x == y) {
                return true;
            }

            if (x == null || y == null) {
                return false;
            }

            // ReSharper disable once PossibleNullReferenceException
            return x.Frequency == y.Frequency;
        }

        public int GetHashCode (FrequencyPoint frequencyPoint) {
            if (frequencyPoint == null) {
                return 0;
            }

            return frequencyPoint.Frequency.GetHashCode();
        }

        #endregion
    }
}
