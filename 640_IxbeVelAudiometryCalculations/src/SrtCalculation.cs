using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;

namespace IxbeVel.Audiometry.Calculations
{
    /// <summary>
    /// The speech reception threshold (SRT) of a speech test: the level at which the score reaches
    /// 50 %, the same rule the audiometry plug-in's SrtCalculation applies to its own speech curves.
    /// </summary>
    public static class SrtCalculation
    {
        private const double GoalScorePct = 50.0;

        /// <summary>
        /// Returns the level at a score of 50 % by straight-line interpolation between the first
        /// scored points found above and below it (in the order of the test's points). Only measured
        /// points with a score count: a normal response, or none marked (the audiometer data's
        /// measured points carry NotSet); no-response, could-not-test and similar points do not. With points on one side only, the last point
        /// on that side is returned when compensate is set; otherwise, and when the test has no
        /// scored point, null is returned (no threshold could be determined).
        /// </summary>
        public static SpeechPoint Calculate(SpeechTest speechTest, bool compensate)
        {
            if (speechTest == null || speechTest.Points == null)
            {
                return null;
            }

            List<SpeechPoint> scoredPoints = speechTest.Points
                .Where(p => p != null && (p.Response == Response.Normal || p.Response == Response.NotSet)
                            && p.Intensity != null && !double.IsNaN(p.ScorePct))
                .ToList();

            SpeechPoint pointAboveGoal = null;
            SpeechPoint pointBelowGoal = null;

            // Stops at the first point on each side in test order, not the pair closest to 50 %.
            foreach (var point in scoredPoints)
            {
                // An exact hit needs no interpolation and is returned as is.
                if (point.ScorePct == GoalScorePct)
                    return point;

                if (point.ScorePct > GoalScorePct)
                    pointAboveGoal = point;
                else
                    pointBelowGoal = point;

                if (pointAboveGoal != null && pointBelowGoal != null)
                    break;
            }

            if (pointAboveGoal == null || pointBelowGoal == null)
            {
                if (compensate)
                {
                    return pointAboveGoal ?? pointBelowGoal;
                }
                return null;
            }

            // Example: below (40 dB, 30 %), above (50 dB, 70 %): incline = 40 / 10 = 4 %/dB,
            // constant = 30 - 40 * 4 = -130, level = (50 + 130) / 4 = 45 dB.
            var incline = (pointAboveGoal.ScorePct - pointBelowGoal.ScorePct) /
                          (pointAboveGoal.Intensity.Level - pointBelowGoal.Intensity.Level);

            var constant = pointBelowGoal.ScorePct - pointBelowGoal.Intensity.Level * incline;

            // Whole dB: 306 shows this level as is, and the plug-in shows its SRT (tenths from its calculation) in whole dB.
            var level = Math.Round((GoalScorePct - constant) / incline);

            return new SpeechPoint(new Intensity(level, pointBelowGoal.Intensity.Unit), null, Response.Normal,
                GoalScorePct, 0, pointBelowGoal.SpecialSignalsApplied);
        }
    }
}
