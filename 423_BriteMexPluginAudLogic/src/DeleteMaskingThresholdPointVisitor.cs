/*
 * Acts as a tone audiogram visitor that clears a point's masking threshold and removes whatever
 * that leaves empty. PointFound sets the threshold to -32767 and removes the point when both
 * intensities also hold -32767. AudiogramChanged then drops the audiogram for measCond once its
 * curve has no points. The not-found callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
    internal class DeleteMaskingThresholdPointVisitor : IToneAudiogramVisitor
    {
        public bool IsSpecialized { get { return false; } }

        public void PointFound(TonePointSortedList curve, int index, TonePoint tonePoint)
        {
            OdsTrace.Instance.WriteInfo(
                "PointFound: Deleting masking threshold point " + tonePoint);
            // The curve is indexed here by the frequency as an integer key, while RemoveAt below
            // uses the positional index handed in by the caller.
            int key = Convert.ToInt32(tonePoint.Freq1.Value);
            curve[key].MaskingThreshold = (short)-32767;

            // If both Int and IntSS are -32767, this is Iso90/MLD point, remove it to restore to original Iso90. 
            int? intValue = curve[key].Intensity1;
            // A null Intensity1 compares as 0, so it never matches -32767 and the point is kept.
            if ((intValue.HasValue ? intValue.GetValueOrDefault() : default(int)) == -32767)
            {
                intValue = curve[key].IntensitySecondary;
                if ((intValue.HasValue ? intValue.GetValueOrDefault() : default(int)) == -32767)
                {
                    // Remove the point from having masking threshold. 
                    curve.RemoveAt(index);
                }
            }
        }

        public void PointNotFound(TonePointSortedList curve, TonePoint tonePoint)
        {
        }

        public void AudiogramNotFound(
            SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, MeasCond measCond, TonePoint tonePoint)
        {
        }

        public void AudiogramChanged(
            SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, MeasCond measCond, TonePoint tonePoint)
        {
            // The SortedList indexer throws KeyNotFoundException if measCond has no audiogram.
            if (toneAudiograms[measCond].Curve.Count == 0)
            {
                toneAudiograms.Remove(measCond);
            }
        }

        public override string ToString()
        {
            return ResourceStrings.DeleteAudiogramMaskingThresholdPoint;
        }
    }
}
