/*
 * Estimates the speech level at which a speech curve reaches the score 5000, with fallbacks for
 * curves that do not cross it.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class SrtCalculation
    {
        /// <summary>
        /// Returns the speech level at a score of 5000 by straight-line interpolation between the
        /// first measured points found above and below it. Unless ignoreStatus is set, only measured
        /// points (no special status: psNone, or psNormal in older data) count. With no usable pair
        /// it falls back to a single point or an empty SpeechPoint.
        /// </summary>
        public static SpeechPoint Calculate(ISpeechAudiogramCurve srtCurve, bool compensate, bool ignoreStatus = false)
        {

            ISpeechPoint pointAboveGoal = null;
            ISpeechPoint pointBelowGoal = null;
            List<SpeechPoint> statusFilteredPoints = new List<SpeechPoint>();

            // Every curve entry is cast to SpeechPoint while it is filtered.
            foreach (SpeechPoint p in srtCurve)
            {
                if (!ignoreStatus)
                {
                    var pStatus = p.Status;
                    if (pStatus != TPointStatus.psNone && pStatus != TPointStatus.psNormal)
                    {
                        continue;
                    }
                }
                statusFilteredPoints.Add(p);
            }


            // Each point overwrites the side it falls on until both sides are set, so the pair is
            // the last point before the first crossing and the point after it. Example: scores
            // 8000, 7000 and 3000 give above 7000 and below 3000. A point scoring exactly 5000 is
            // returned as it is.
            foreach (var point in statusFilteredPoints)
            {
                if (point.Score == 5000)
                    return point;

                if (point.Score > 5000)
                    pointAboveGoal = point;
                else
                    pointBelowGoal = point;

                if (pointAboveGoal != null && pointBelowGoal != null)
                    break;

            }

            // Without a pair and without compensate, the result is an empty SpeechPoint. With
            // compensate, a curve with points on only one side returns the last point found on
            // that side.
            if (pointAboveGoal == null || pointBelowGoal == null)
            {
                if (pointAboveGoal == null && pointBelowGoal == null)
                {
                    if (statusFilteredPoints.Count > 0)
                    {
                        return statusFilteredPoints[0];
                    }
                }
                if (compensate)
                {
                    if (pointAboveGoal == null || pointBelowGoal == null)
                    {
                        if (statusFilteredPoints.Count > 0)
                        {
                            if (pointAboveGoal != null && pointBelowGoal == null)
                                return (SpeechPoint)pointAboveGoal;

                            if (pointAboveGoal == null && pointBelowGoal != null)
                                return (SpeechPoint)pointBelowGoal;

                            return
                                Math.Abs(pointAboveGoal.Score - 5000) >= Math.Abs(pointBelowGoal.Score - 5000)
                                    ? (SpeechPoint)pointAboveGoal
                                    : (SpeechPoint)pointAboveGoal;
                        }

                    }
                }
                return new SpeechPoint();
            }

            // Example: above 7000 at 40 and below 3000 at 30 give an incline of 400 per step and a
            // constant of 3000 - 30*400 = -9000, so the intensity is (5000 + 9000) / 400 = 35.
            // Only Intensity1 is set, rounded and cast to short.
            var incline = (double)(pointAboveGoal.Score - pointBelowGoal.Score) /
                          (double)(pointAboveGoal.Intensity1 - pointBelowGoal.Intensity1);

            var constant = pointBelowGoal.Score - pointBelowGoal.Intensity1 * incline;

            var intensity1 = (short)Math.Round((double)(5000 - constant) / incline);
            return new SpeechPoint() { Intensity1 = intensity1 };
        }
    }
}
