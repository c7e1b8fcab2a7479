/*
 * Holds one MLD audiogram as a sorted list of points keyed by frequency and presentation mode,
 * together with its measurement conditions. Explicit casts convert it to and from TMLDAudiogram,
 * and Clone gives a copy that shares neither part with the original.
 */
using System;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Plugin.Aud
{
    public class MLDAudiogram : ICloneable, IIsEmptyAndMeascond
    {
        public MLDAudiogram()
        {
            curve = new MLDPointSortedList();
            measCond = new MeasCond();
        }
        /// <summary>
        /// Every source point goes in under a key of Freq1 and MldPresentationMode, so one
        /// frequency can appear under several presentation modes.
        /// </summary>
        public MLDAudiogram(TMLDAudiogram noah)
        {
            int count = noah.Curve.Count;
            curve = new MLDPointSortedList();
            for (int i = 0; i < count; i++)
            {
                TMLDPoint tMLDPoint = noah.Curve[i];
                curve.Add(new MLDKeyPoint(tMLDPoint.Freq1, tMLDPoint.MldPresentationMode), 
                    new MldPoint(tMLDPoint.Freq1, tMLDPoint.Intensity1, tMLDPoint.Intensity2, tMLDPoint.MldPresentationMode));
            }
            // Conditions are converted with the test mode fixed to Mld, the tone type Unspecified
            // and the speech type MLD.
            measCond = MeasCond.FromTMeasCond(noah.MeasCond, AudiometerTestMode.Mld, ToneMeasurementType.Unspecified, SpeechMeasurementType.MLD);
        }
        
        private MLDPointSortedList curve;
        public MLDPointSortedList Curve
        {
            get
            {
                return curve;
            }
            set
            {
                curve = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return curve.Count <= 0;
            }
        }

        private MeasCond measCond;
        public MeasCond MeasCond
        {
            get
            {
                return measCond;
            }
            set
            {
                measCond = value;
            }
        }

        /// <summary>
        /// Matches on Freq1 and MldPresentationMode only and ignores intensities. Walking from the
        /// end keeps RemoveAt from shifting entries that have not been checked yet.
        /// </summary>
        public void RemovePoint(MldPoint mldPoint)
        {
            for (int i = curve.Count - 1; i >= 0; i--)
            {
                if (Curve.Values[i].Freq1 == mldPoint.Freq1 && Curve.Values[i].MldPresentationMode == mldPoint.MldPresentationMode)
                {
                    curve.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Removes every point at this frequency, in any presentation mode.
        /// </summary>
        public void RemoveFrequency(short freq)
        {
            for (int i = curve.Count - 1; i >= 0; i--)
            {
                if (Curve.Values[i].Freq1 == freq)
                {
                    curve.RemoveAt(i);
                }
            }
        }
        
        public static explicit operator MLDAudiogram(TMLDAudiogram mldAudiogram)
        {
            return new MLDAudiogram(mldAudiogram);
        }
        public static explicit operator TMLDAudiogram(MLDAudiogram mldAudiogram)
        {
            TMLDAudiogram m = new TMLDAudiogram();
            m.MeasCond = (TMeasCond)mldAudiogram.MeasCond;
            // Points are written in sorted-list order into the matching index of the target's
            // Curve. This code never adds to that Curve, so the entries must already exist there.
            for (int i = 0; i < mldAudiogram.Curve.Count; i++)
            {
                m.Curve[i].Freq1 = mldAudiogram.Curve.Values[i].Freq1.Value;
                m.Curve[i].Intensity1 = mldAudiogram.Curve.Values[i].Intensity1.Value;
                m.Curve[i].Intensity2 = mldAudiogram.Curve.Values[i].Intensity2.Value;
                m.Curve[i].MldPresentationMode = mldAudiogram.Curve.Values[i].MldPresentationMode.Value;
            }
            return m;
        }

        public static bool IsDefined(TMLDAudiogram audiogram)
        {
            // Only the first entry is tested, so an audiogram counts as defined whenever its first
            // point is valid, whatever the rest hold.
            return audiogram.Curve[0].IsValid();
        }

        public object Clone()
        {
            // MemberwiseClone copies references, so MeasCond and Curve are then replaced with
            // their own clones.
            MLDAudiogram clonedMLDAudiogram = (MLDAudiogram)this.MemberwiseClone();
            clonedMLDAudiogram.MeasCond = (MeasCond)measCond.Clone();
            clonedMLDAudiogram.Curve = (MLDPointSortedList)curve.Clone();
            return clonedMLDAudiogram;
        }
    }
}
