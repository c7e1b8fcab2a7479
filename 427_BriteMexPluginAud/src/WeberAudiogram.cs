/*
 * Wraps a WeberPointSortedList, keyed by integer frequency, as a Weber audiogram. Explicit casts
 * convert it to and from TWeberAudiogram, point by point, using the WeberPoint casts for each
 * point. Clone gives the copy its own curve list.
 */
using System;

using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_5;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Represents a weber audiogram.
    /// </summary>
    public class WeberAudiogram : ICloneable
    {
        private WeberPointSortedList curve;

        public WeberAudiogram()
        {
            this.curve = new WeberPointSortedList();
        }

        /// <summary>
        /// Copies every point of noah.Curve into a new list, using each point's frequency, cast to
        /// int, as its key.
        /// </summary>
        public WeberAudiogram(TWeberAudiogram noah)
        {
            int count = noah.Curve.Count;
            this.curve = new WeberPointSortedList();
            for (int i = 0; i < count; i++)
            {
                TWeberPoint point = noah.Curve[i];
                this.curve.Add((int)point.Freq, new WeberPoint(point.Freq, point.Result));
            }
        }

        public WeberPointSortedList Curve
        {
            get
            {
                return this.curve;
            }

            set
            {
                this.curve = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this.curve.Count <= 0;
            }
        }

        /// <summary>
        /// Clears all contents.
        /// </summary>
        public void Clear()
        {
            this.curve.Clear();
        }

        public static explicit operator WeberAudiogram(TWeberAudiogram weberAudiogram)
        {
            return new WeberAudiogram(weberAudiogram);
        }

        /// <summary>
        /// Writes the points to Curve[i] in the order of Curve.Values. Each point goes through the
        /// WeberPoint to TWeberPoint cast, which throws if a point's frequency or result is null.
        /// </summary>
        public static explicit operator TWeberAudiogram(WeberAudiogram weberAudiogram)
        {
            TWeberAudiogram targetAudiogram = new TWeberAudiogram();
            int count = weberAudiogram.Curve.Count;
            for (int i = 0; i < count; i++)
            {
                targetAudiogram.Curve[i] = (TWeberPoint)weberAudiogram.Curve.Values[i];
            }

            return targetAudiogram;
        }

        /// <summary>
        /// Judges the whole audiogram by its first curve point alone, using that point's IsValid.
        /// </summary>
        public static bool IsDefined(TSiSiAudiogram audiogram)
        {
            return audiogram.Curve[0].IsValid();
        }

        #region ICloneable Members

        /// <summary>
        /// The memberwise copy would share the curve list, so the list is replaced by curve.Clone()
        /// right away.
        /// </summary>
        public object Clone()
        {
            WeberAudiogram clone = (WeberAudiogram)this.MemberwiseClone();
            clone.Curve = (WeberPointSortedList)this.curve.Clone();
            return clone;
        }

        #endregion
    }
}
