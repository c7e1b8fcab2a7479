/*
 * Holds a SISI measurement as a curve of points keyed by frequency, together with measurement
 * conditions and a free-text comment, and converts to and from the TSiSiAudiogram record type. The
 * import constructor keys each point by its Freq1 and tags the conditions as a SISI test. The
 * explicit cast copies the conditions and points back by position but leaves the comment out.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Plugin.Aud
{
    public class SisiAudiogram : ICloneable, IIsEmptyAndMeascond
    {
        public SisiAudiogram()
        {
            Comment = "";
            Curve = new SisiPointSortedList();
            MeasCond = new MeasCond();
        }

        /// <summary>
        /// Comment is not assigned here, so it stays null, unlike the empty string set by the
        /// parameterless constructor.
        /// </summary>
        public SisiAudiogram(TSiSiAudiogram noah)
        {
            var count = noah.Curve.Count;
            Curve = new SisiPointSortedList();
            for (int i = 0; i < count; ++i)
            {
                var noahPoint = noah.Curve[i];
                Curve.Add(noahPoint.Freq1, new SisiPoint(noahPoint.Freq1, noahPoint.Intensity1, noahPoint.Intensity2, noahPoint.ModSize, noahPoint.NOFHits, noahPoint.NOFIncrements));
            }
            MeasCond = MeasCond.FromTMeasCond(noah.MeasCond, AudiometerTestMode.Sisi, ToneMeasurementType.Unspecified,
                SpeechMeasurementType.EmptyCredit);
        }

        public SisiPointSortedList Curve { get; set; }

        public bool IsEmpty => Curve.Count <= 0;

        public MeasCond MeasCond { get; set; }

        public string Comment { get; set; }

        public void Clear()
        {
            Comment = "";
            ClearEverythingButComment();
        }

        public void ClearEverythingButComment()
        {
            Curve.Clear();
            // Assigns a new MeasCond instead of clearing the old one, so any reference taken
            // earlier keeps the previous conditions.
            MeasCond = new MeasCond();
        }

        public static explicit operator TSiSiAudiogram(SisiAudiogram sisiAudiogram)
        {
            var noah = new TSiSiAudiogram();

            noah.MeasCond = (TMeasCond)sisiAudiogram.MeasCond;

            var count = sisiAudiogram.Curve.Count;
            for (int i = 0; i < count; ++i)
                noah.Curve[i] = (TSiSiPoint)sisiAudiogram.Curve.Values[i];

            return noah;
        }

        /// <summary>
        /// Only the first curve slot is checked, so a record counts as defined exactly when its
        /// first point is valid.
        /// </summary>
        public static bool IsDefined(TSiSiAudiogram audiogram)
        {
            return audiogram.Curve[0].IsValid();
        }

        public object Clone()
        {
            // MemberwiseClone alone would share the curve and the conditions, so both are cloned
            // and edits to the copy do not reach the original. Comment is a string and can be
            // shared.
            var clone = (SisiAudiogram)MemberwiseClone();
            clone.MeasCond = (MeasCond)MeasCond.Clone();
            clone.Curve = (SisiPointSortedList)Curve.Clone();
            return clone;
        }

    }
}
