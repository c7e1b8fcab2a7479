/*
 * Converts audiogram overlays, the banana curve and the speech letters, from a normal-hearing
 * reference onto a listener's current audiogram by remapping each level linearly between HTL and
 * UCL at its frequency. The two public entry points pick the current and reference HTL and UCL
 * curves. When any measured UCL point is visible, the measured UCL is merged with the prediction
 * through CombineUcl and ToneAudiogramHelper; otherwise the predicted UCL is used. If any chosen
 * curve is empty, the input is returned unchanged. Banana conversion first inserts points at the
 * HTL and UCL frequencies along each segment, so the converted curve follows changes in the
 * dynamic range between the banana's vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using SymbolPoint = BriteMex.Plugin.Shared.Vsm.Data.Configuration.SymbolPoint;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// Helper class for doing audiogram point conversion and audiogram line calculations.
    /// </summary>
    public static class AudiogramUtility
    {
        #region Converting Banana points

        /// <summary>
        /// Gets the next banana point.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        /// <param name="currentPoint">The current point.</param>
        /// <param name="htlAudiogram">The HTL audiogram.</param>
        /// <param name="uclAudiogram">The UCL audiogram.</param>
        /// <returns></returns>
        internal static ITonePoint GetNextBananaPoint(ITonePoint pointA, ITonePoint pointB, ITonePoint currentPoint, IToneAudiogramCurve htlAudiogram, IToneAudiogramCurve uclAudiogram)
        {
            // currentPoint starts as pointA and afterwards holds the last point returned, so
            // reaching pointB's frequency ends the walk. A second arrival at pointB itself gives
            // null. When pointA and pointB share a frequency but differ in level, pointB is
            // returned once and the next call stops.
            if (currentPoint.Frequency == pointB.Frequency)
            {
                if (currentPoint.Level == pointB.Level)
                    return null;
                else
                    return pointB;
            }

            // These are the nearest HTL and UCL audiogram points past the current frequency in the
            // walking direction; either may be null.
            ITonePoint nextHtlPoint = GetNextAudiogramPoint(currentPoint, pointB, htlAudiogram);
            ITonePoint nextUclPoint = GetNextAudiogramPoint(currentPoint, pointB, uclAudiogram);

            // nextFreq starts at pointB and only moves toward the current point, so audiogram
            // points beyond pointB are ignored and the closest of the three candidates wins.
            // Example: walking from 500 to 2000 Hz with lookups giving HTL 1000 Hz and UCL 750 Hz,
            // the steps land on 750, then 1000, then pointB.
            bool asc = pointB.Frequency > pointA.Frequency;
            int nextFreq = pointB.Frequency;
            if (nextHtlPoint != null)
            {
                if (asc && nextHtlPoint.Frequency < nextFreq)
                    nextFreq = nextHtlPoint.Frequency;
                if (!asc && nextHtlPoint.Frequency > nextFreq)
                    nextFreq = nextHtlPoint.Frequency;
            }
            if (nextUclPoint != null)
            {
                if (asc && nextUclPoint.Frequency < nextFreq)
                    nextFreq = nextUclPoint.Frequency;
                if (!asc && nextUclPoint.Frequency > nextFreq)
                    nextFreq = nextUclPoint.Frequency;
            }

            // When no audiogram frequency lies before pointB, the vertex itself is returned with
            // its own level rather than an interpolated one.
            if (nextFreq == pointB.Frequency)
                return pointB;

            // The inserted point stays on the straight segment from pointA to pointB. Only its
            // frequency comes from the audiogram, so the later conversion can follow the HTL/UCL
            // change at that frequency.
            int newLevel = ToneAudiogramCurve.InterpolateLevel(nextFreq, pointA, pointB);

            return new TonePoint(nextFreq, newLevel, false);

        }

        /// <summary>
        /// Gets the next audiogram point.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        /// <param name="audiogram">The audiogram.</param>
        /// <returns></returns>
        private static ITonePoint GetNextAudiogramPoint(ITonePoint pointA, ITonePoint pointB, IToneAudiogramCurve audiogram)
        {
            int nextFreq = 0;
            bool asc = pointB.Frequency > pointA.Frequency;

            // Starting one Hz past pointA keeps the lookup from finding the point at the current
            // frequency again, which would stall the walk in ConvertBanana.
            if (asc)
                nextFreq = pointA.Frequency + 1;
            else
                nextFreq = pointA.Frequency - 1;

            return ToneAudiogramCurve.FindPoint(nextFreq, !asc, audiogram);
        }

        /// <summary>
        /// Points the conversion.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="htlAudiogram">The HTL audiogram.</param>
        /// <param name="htlReference">The HTL reference.</param>
        /// <param name="uclAudiogram">The UCL audiogram.</param>
        /// <param name="uclReference">The UCL reference.</param>
        /// <returns></returns>
        internal static int PointConversion(ITonePoint point, IToneAudiogramCurve htlAudiogram, IToneAudiogramCurve htlReference, IToneAudiogramCurve uclAudiogram, IToneAudiogramCurve uclReference)
        {
            // The level is moved from the reference dynamic range (htlRef to uclRef) onto the
            // current range (htlHere to uclHere), all read at the point's frequency.
            double htlHere = ToneAudiogramCurve.FindLevel(point.Frequency, htlAudiogram);
            double uclHere = ToneAudiogramCurve.FindLevel(point.Frequency, uclAudiogram);
            double htlRef = ToneAudiogramCurve.FindLevel(point.Frequency, htlReference);
            double uclRef = ToneAudiogramCurve.FindLevel(point.Frequency, uclReference);
            // Example: htlRef 0, uclRef 100, htlHere 40, uclHere 100 and level 50 give scale 0.6
            // and a result of 50 * 0.6 + 40 = 70. A level equal to htlRef maps to htlHere.
            double scale = (double)(uclHere - htlHere) / (double)(uclRef - htlRef);
            // Rounding is half away from zero, so 72.5 becomes 73 and -2.5 becomes -3.
            return (int)Math.Round((point.Level - htlRef) * scale + htlHere, MidpointRounding.AwayFromZero);
        }

        #endregion Converting Banana points

        #region Conversion of banana curve

        /// <summary>
        /// Converts the banana.
        /// </summary>
        /// <param name="rawBanana">The raw banana.</param>
        /// <param name="htlAudiogram">The HTL audiogram.</param>
        /// <param name="htlReference">The HTL reference.</param>
        /// <param name="uclAudiogram">The UCL audiogram.</param>
        /// <param name="uclReference">The UCL reference.</param>
        /// <returns></returns>
        private static IToneAudiogramCurve ConvertBanana(IToneAudiogramCurve rawBanana, IToneAudiogramCurve htlAudiogram, IToneAudiogramCurve htlReference, IToneAudiogramCurve uclAudiogram, IToneAudiogramCurve uclReference)
        {
            // The first vertex is converted on its own, because each segment walk adds points
            // after pointA but never pointA itself. rawBanana must therefore hold at least one
            // point.
            UnsortedToneAudiogramCurve convertedCurve = new UnsortedToneAudiogramCurve();

            convertedCurve.AddPoint(rawBanana[0].Frequency, PointConversion(rawBanana[0], htlAudiogram, htlReference, uclAudiogram, uclReference));

            ITonePoint pointA = rawBanana[0];

            for (int i = 1; i < rawBanana.Count; i++)
            {
                ITonePoint pointB = rawBanana[i];
                ITonePoint nextPoint = pointA;

                // GetNextBananaPoint yields the intermediate points at HTL/UCL frequencies, then
                // pointB, then null. Each vertex is added once and carried over as the next
                // segment's start, and a vertex repeating the previous one's frequency and level
                // is dropped.
                while ((nextPoint = GetNextBananaPoint(pointA, pointB, nextPoint, htlAudiogram, uclAudiogram)) != null)
                {
                    convertedCurve.AddPoint(nextPoint.Frequency, PointConversion(nextPoint, htlAudiogram, htlReference, uclAudiogram, uclReference));
                }

                pointA = pointB;
            }

            return convertedCurve;
        }

        /// <summary>
        /// Converted the banana.
        /// </summary>
        /// <param name="ear">The ear.</param>
        /// <param name="rawBanana">The raw banana.</param>
        /// <param name="currentAudiogram">The current audiogram.</param>
        /// <param name="normalAudiogram">The normal audiogram.</param>
        /// <returns></returns>
        public static IToneAudiogramCurve ConvertedBanana(EarStates ear, IToneAudiogramCurve rawBanana, IAudiogramCurveSetPair currentAudiogram, IAudiogramCurveSet normalAudiogram)
        {
            // The ear selects this listener's curve set; the normal set has no ear and serves as
            // the reference.
            IToneAudiogramCurve htlCurrent = currentAudiogram[ear][AudiogramCurveType.Htl];
            IToneAudiogramCurve htlRef = normalAudiogram[AudiogramCurveType.Htl];

            IToneAudiogramCurve uclCurrent;
            IToneAudiogramCurve uclRef;

            // With any measured UCL visible, the merged measured/predicted UCL is compared against
            // the normal UCL. Otherwise the predicted UCL is compared against the normal predicted
            // UCL.
            if (currentAudiogram[ear][AudiogramCurveType.Ucl].AnyVisiblePoints)
            {
                uclCurrent = new ToneAudiogramHelper(CombineUcl(currentAudiogram[ear][AudiogramCurveType.Ucl], currentAudiogram[ear][AudiogramCurveType.Predicted_Ucl]).ToArray<ITonePoint>());
                uclRef = normalAudiogram[AudiogramCurveType.Ucl];
            }
            else
            {
                uclCurrent = currentAudiogram[ear][AudiogramCurveType.Predicted_Ucl];
                uclRef = normalAudiogram[AudiogramCurveType.Predicted_Ucl];
            }

            // An empty current UCL is replaced by its reference, so uclHere equals uclRef at every
            // frequency and only the HTL difference reshapes the range.
            if(uclCurrent.Count == 0)
            {
                uclCurrent = uclRef;
            }

            // If any curve is empty there is nothing to interpolate, so the same raw banana
            // instance is returned.
            if (htlCurrent.Count == 0 || uclCurrent.Count == 0 || htlRef.Count == 0 || uclRef.Count == 0)
                return rawBanana;

            return ConvertBanana(rawBanana, htlCurrent, htlRef, uclCurrent, uclRef);
        }

        #endregion

        #region Convert speech letter

        /// <summary>
        /// Converts the speech letters.
        /// </summary>
        /// <param name="rawLetters">The raw letters.</param>
        /// <param name="htlAudiogram">The HTL audiogram.</param>
        /// <param name="htlReference">The HTL reference.</param>
        /// <param name="uclAudiogram">The UCL audiogram.</param>
        /// <param name="uclReference">The UCL reference.</param>
        /// <returns></returns>
        private static ISymbolPoints ConvertSpeechLetters(ISymbolPoints rawLetters, IToneAudiogramCurve htlAudiogram, IToneAudiogramCurve htlReference, IToneAudiogramCurve uclAudiogram, IToneAudiogramCurve uclReference)
        {
            // Letters are converted one by one at their own frequency. Unlike the banana, no extra
            // points are inserted, and each letter keeps its SymbolDefinition.
            SpeechLetters letters = new SpeechLetters();

            for (int i = 0; i < rawLetters.Count; i++)
            {
                ISymbolPoint point = rawLetters[i];

                letters.Add(new SymbolPoint(point.Frequency, PointConversion(point, htlAudiogram, htlReference, uclAudiogram, uclReference), point.SymbolDefinition));
            }

            return letters;
        }

        /// <summary>
        /// Gets the converted speech letters.
        /// </summary>
        /// <param name="ear">The ear.</param>
        /// <param name="rawLetters">The raw letters.</param>
        /// <param name="currentAudiogram">The current audiogram.</param>
        /// <param name="normalAudiogram">The normal audiogram.</param>
        /// <returns></returns>
        public static ISymbolPoints GetConvertedSpeechLetters(EarStates ear, ISymbolPoints rawLetters, IAudiogramCurveSetPair currentAudiogram, IAudiogramCurveSet normalAudiogram)
        {
            // Null audiogram sets return the input unchanged; the curve selection below matches
            // ConvertedBanana.
            if (currentAudiogram == null || normalAudiogram == null)
                return rawLetters;

            IToneAudiogramCurve htlCurrent = currentAudiogram[ear][AudiogramCurveType.Htl];
            IToneAudiogramCurve htlRef = normalAudiogram[AudiogramCurveType.Htl];

            IToneAudiogramCurve uclCurrent;
            IToneAudiogramCurve uclRef;
            if (currentAudiogram[ear][AudiogramCurveType.Ucl].AnyVisiblePoints)
            {
                uclCurrent = new ToneAudiogramHelper(CombineUcl(currentAudiogram[ear][AudiogramCurveType.Ucl], currentAudiogram[ear][AudiogramCurveType.Predicted_Ucl]).ToArray<ITonePoint>());
                uclRef = normalAudiogram[AudiogramCurveType.Ucl];
            }
            else
            {
                uclCurrent = currentAudiogram[ear][AudiogramCurveType.Predicted_Ucl];
                uclRef = normalAudiogram[AudiogramCurveType.Predicted_Ucl];
            }

            if (uclCurrent.Count == 0)
            {
                uclCurrent = uclRef;
            }

            // As with the banana, any empty curve returns the raw letters as they are.
            if (htlCurrent.Count == 0 || uclCurrent.Count == 0 || htlRef.Count == 0 || uclRef.Count == 0)
                return rawLetters;

            return ConvertSpeechLetters(rawLetters, htlCurrent, htlRef, uclCurrent, uclRef);
        }
        #endregion

        /// <summary>
        /// Combines the ucl.
        /// </summary>
        /// <param name="Ucl">The ucl.</param>
        /// <param name="predictedUcl">The predicted ucl.</param>
        /// <returns></returns>
        public static IEnumerable<ITonePoint> CombineUcl(IToneAudiogramCurve Ucl, IToneAudiogramCurve predictedUcl)
        {
            // The result follows predictedUcl's frequencies in its order, taking the measured
            // point wherever a visible one exists at that exact frequency.
            List<ITonePoint> combinedUcl = new List<ITonePoint>();

            // With two or fewer predicted points no merge is done, and the measured curve itself
            // is returned.
            if (predictedUcl.Count > 2)
            {
                for (int k = 0; k < predictedUcl.Count; k++)
                {
                    int frequency = predictedUcl[k].Frequency;
                    ITonePoint point = Ucl.GetTonePoint(frequency);
                    if (point != null && point.Visible)
                    {
                        combinedUcl.Add(point);
                        continue;
                    }

                    // At 10000 Hz without a visible measured point, a visible measured 8000 Hz
                    // level is carried up. Failing that, the previous predicted level is repeated
                    // instead of the prediction's own 10000 Hz value.
                    if (frequency == 10000)
                    {
                        ITonePoint point8k = Ucl.GetTonePoint(8000);

                        if (point8k != null && point8k.Visible)
                        {
                            combinedUcl.Add(new TonePoint(frequency, point8k.Level));
                        }
                        else
                        {
                            combinedUcl.Add(new TonePoint(predictedUcl[k].Frequency, predictedUcl[k - 1].Level));
                        }

                        continue;
                    }

                    combinedUcl.Add(predictedUcl[k]);
                }

                return combinedUcl;
            }

            return (IEnumerable<ITonePoint>)Ucl;
        }
    }

    /// <summary>
    /// A list-backed curve that lets the merged UCL points be passed wherever an
    /// IToneAudiogramCurve is expected.
    /// </summary>
    internal class ToneAudiogramHelper : List<ITonePoint>, IToneAudiogramCurve
    {
        public ToneAudiogramHelper(IEnumerable<ITonePoint> initialPoints)
        {
            AddRange(initialPoints);
        }

        bool IToneAudiogramCurve.AnyVisiblePoints
        {
	        get 
	        {
                // True when at least one stored point is visible; false for an empty list.
                return this.Any(x => x.Visible);
	        }
        }

        public event AudiogramCurveChangedEventHandler AudiogramCurveChanged;
        event AudiogramCurveChangedEventHandler IToneAudiogramCurve.AudiogramCurveChanged
        {
            add { throw new NotImplementedException(); }
            remove { throw new NotImplementedException(); }
        }

        ITonePoint IToneAudiogramCurve.GetTonePoint(int frequency)
        {
            // Returns the first point with exactly this frequency, or null when none matches.
            return this.FirstOrDefault(x => x.Frequency == frequency);
        }

        /// <summary>
        /// The value is only stored; nothing in this class reads it.
        /// </summary>
        GraphType IToneAudiogramCurve.DBWeighting
        {
            get;
            set;
        }
    }
}
