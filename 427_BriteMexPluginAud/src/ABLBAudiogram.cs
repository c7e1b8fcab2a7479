/*
 * Holds an ABLB result as tone points grouped by frequency in Curves, plus one MeasCond, and
 * converts both ways with the Aud200 TABLBAudiogram. Reading keeps only defined points and fixes
 * the test mode to Ablb. Writing packs every point from slot 0 onward, in the order of
 * Curves.Values. Count and IsEmpty are recomputed from Curves on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using TABLBAudiogram = BriteMex.Data.Audiogram.Aud200.TABLBAudiogram;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The ABLB (loudness balance) result of one session: point pairs grouped by frequency in
    /// Curves, under one measurement condition; stored as an Aud200 TABLBAudiogram of at most
    /// MaxCount points.
    /// </summary>
    public class ABLBAudiogram : ICloneable, IIsEmptyAndMeascond
    {
        public ABLBAudiogram()
        {
            Curves = new ABLBCurvesSortedList();
            MeasCond = new MeasCond();
        }

        public ABLBAudiogram(TABLBAudiogram noah) : this()
        {
            // Every slot is checked, so an undefined point in the middle is skipped rather than
            // ending the read.
            for (int index = 0; index < noah.Curve.Count; index++)
            {
                TTonePoint point = noah.Curve[index];
                if (TonePoint.IsDefined(point))
                    Curves.Add(new TonePoint(point, null));
            }
            // Only the stored condition comes from the record; the mode is fixed to Ablb and the
            // tone and speech types are left unspecified.
            MeasCond = MeasCond.FromTMeasCond(noah.MeasCond, AudiometerTestMode.Ablb, ToneMeasurementType.Unspecified, SpeechMeasurementType.Undefined);
        }

        public ABLBCurvesSortedList Curves { get; private set; }
        public MeasCond MeasCond { get; set; }

        /// <summary>Number of point pairs over all frequencies.</summary>
        public int Count { get { return Curves.Values.Sum(list => list.Count); } }

        /// <summary>The points an Aud200 TABLBAudiogram holds.</summary>
        public int MaxCount { get { return new TTonePoint192().Capacity; } }

        public bool IsEmpty { get { return Count == 0; } }

        public void Add(ITonePoint tonePoint)
        {
            Curves.Add(tonePoint);
        }

        public void RemovePointPair(int freq, int intensity1, int intensity2)
        {
            TonePointList list;
            if (!Curves.TryGetValue(freq, out list))
                return;
            for (int i = 0; i < list.Count; i++)
            {
                // Only the first pair matching both intensities is removed, so a pair added twice
                // needs two calls.
                if (list[i].Intensity1 == intensity1 && list[i].Intensity2 == intensity2)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
            // An emptied group is dropped so Curves never keeps a frequency with no points; for
            // example, removing the last pair at 1000 removes key 1000.
            if (list.Count == 0)
                Curves.Remove(freq);
        }

        public void RemoveFrequency(int freq)
        {
            Curves.Remove(freq);
        }

        public static explicit operator TABLBAudiogram(ABLBAudiogram ablbAudiogram)
        {
            TABLBAudiogram noah = new TABLBAudiogram();
            noah.MeasCond = (BriteMex.Data.Audiogram.Aud200.TMeasCond)ablbAudiogram.MeasCond;
            // One running index spans all frequencies, so two frequencies with 3 and 2 points fill
            // slots 0 to 4.
            int index = 0;
            foreach (TonePointList list in ablbAudiogram.Curves.Values)
                foreach (ITonePoint point in list)
                    noah.Curve[index++] = new TonePoint(point).TTonePoint;
            return noah;
        }

        /// <summary>Like DLIAudiogram.IsDefined: the first stored point decides.</summary>
        public static bool IsDefined(TABLBAudiogram audiogram)
        {
            // Relies on points being packed from slot 0, as the explicit conversion writes them.
            return TonePoint.IsDefined(audiogram.Curve[0]);
        }

        public object Clone()
        {
            // MemberwiseClone alone would share MeasCond and Curves with the original; the next
            // two lines give the clone its own.
            ABLBAudiogram clone = (ABLBAudiogram)MemberwiseClone();
            clone.MeasCond = (MeasCond)MeasCond.Clone();
            clone.Curves = (ABLBCurvesSortedList)Curves.Clone();
            return clone;
        }
    }
}
