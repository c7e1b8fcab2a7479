/*
 * Pairs left-ear and right-ear loudness-scaling measurements for side-by-side display.
 * PairMeasurements flattens each ear's read models into containers tagged with the ear and the
 * model's measurement date, then groups them by calendar day. Within each day it repeatedly takes
 * the first remaining container and looks through the rest for an opposite-ear one that Matches on
 * signal type, transducer, method and aided state. A partner that is found is removed, so each
 * measurement lands in exactly one pair, and a measurement with no partner forms a pair with a
 * null side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel
{
    public static class BinauralLoudnessScaling
    {
        /// <summary>
        /// Pairs left and right ear measurements taken on the same day under matching conditions.
        /// </summary>
        /// <param name="leftData">data from the left ear</param>
        /// <param name="rightData">data from the right ear</param>
        /// <param name="logger">logger for diagnostic output</param>
        /// <returns>the paired measurements; unmatched measurements form a pair on their own</returns>
        public static List<LoudnessScalingmeasurementPair> PairMeasurements(IEnumerable<ILoudnessScalingReadModel<LoudnessScalingLId>> leftData,
            IEnumerable<ILoudnessScalingReadModel<LoudnessScalingRId>> rightData, ILogger logger)
        {
            var allLeft = new List<LoudnessScalingMeasurementContainer>();
            foreach (var leftModel in leftData)
            {
                // Skips a model whose data set is null or whose measurement list is null or empty,
                // so it adds no containers.
                if (leftModel.DataSet?.Measurements == null || !leftModel.DataSet.Measurements.Any())
                {
                    continue;
                }
                // Every measurement takes the model's DateOfMeasurement, not a time of its own, so
                // all measurements of one model share a timestamp.
                allLeft.AddRange(leftModel.DataSet.Measurements.Select<LoudnessScalingMeasurement, LoudnessScalingMeasurementContainer>(measurement => new LoudnessScalingMeasurementContainer(
                    Ear.Left, leftModel.DateOfMeasurement, measurement)));
            }

            var allRight = new List<LoudnessScalingMeasurementContainer>();
            foreach (var rightModel in rightData)
            {
                if (rightModel.DataSet?.Measurements == null || !rightModel.DataSet.Measurements.Any())
                {
                    continue;
                }
                allRight.AddRange(rightModel.DataSet.Measurements.Select<LoudnessScalingMeasurement, LoudnessScalingMeasurementContainer>(measurment => new LoudnessScalingMeasurementContainer(
                    Ear.Right, rightModel.DateOfMeasurement, measurment)));
            }

            logger.WriteVerbose($"No of left items = {allLeft.Count}, no of right items = {allRight.Count}");
            // Keys on TimeStamp.Date, so only measurements from the same calendar day are compared
            // and the time of day is dropped. Left containers are added first, so in each day's
            // list the left ones come before the right ones, in their original order.
            var all = new Dictionary<DateTime, List<LoudnessScalingMeasurementContainer>>();
            foreach (var v in allLeft.Concat(allRight))
            {
                if (!all.ContainsKey(v.TimeStamp.Date))
                {
                    all[v.TimeStamp.Date] = new List<LoudnessScalingMeasurementContainer>();
                }
                all[v.TimeStamp.Date].Add(v);
            }
            // -1 marks an empty dictionary, so ElementAt is never called on no values.
            logger.WriteVerbose($"all.count = {all.Count}, all[0].count = {(all.Any() ? all.Values.ElementAt(0).Count : -1)}");

            var result = new List<LoudnessScalingmeasurementPair>();
            foreach (var lmcontainers in all.Values)
            {
                // Each pass removes the head and at most one partner, so the loop ends with the
                // day's list empty. Example: left A, left B, right C, where only B matches C,
                // gives the pairs (A, null) and (B, C).
                while (lmcontainers.Any())
                {
                    var lsdata1 = lmcontainers.First();
                    lmcontainers.Remove(lsdata1);
                    LoudnessScalingMeasurementContainer pairData = null;
                    // The first matching opposite-ear candidate in list order wins, and no better
                    // candidate is looked for.
                    foreach (var lsdata2 in lmcontainers)
                    {
                        if (lsdata1.Ear != lsdata2.Ear && Matches(lsdata1, lsdata2))
                        {
                            pairData = lsdata2;
                            break;
                        }
                    }
                    // The partner is removed only after the foreach has ended, because changing
                    // the list while it is being enumerated would throw InvalidOperationException.
                    if (pairData != null)
                    {
                        lmcontainers.Remove(pairData);
                    }
                    result.Add(new LoudnessScalingmeasurementPair(lsdata1, pairData));
                }
            }
            logger.WriteVerbose($"No of rows = {result.Count}");

            return result;
        }

        /// <summary>
        /// Ear is not checked here; PairMeasurements checks it. The date check lets the method
        /// decide a match on its own, without the daily grouping.
        /// </summary>
        private static bool Matches(LoudnessScalingMeasurementContainer lsData1, LoudnessScalingMeasurementContainer lsData2)
        {
            if (lsData1.TimeStamp.Date != lsData2.TimeStamp.Date)
            {
                return false;
            }
            var measCond1 = lsData1.Measurement.MeasurementConditions;
            var measCond2 = lsData2.Measurement.MeasurementConditions;
            if (measCond1.SignalType != measCond2.SignalType)
            {
                return false;
            }
            if (measCond1.Transducer != measCond2.Transducer)
            {
                return false;
            }
            if (measCond1.MeasurementMethod != measCond2.MeasurementMethod)
            {
                return false;
            }
            // Compares whether each measurement's own ear was aided, not the AidedEars values
            // themselves. A left measurement with AidedEars Left and a right one with AidedEars
            // Right both count as aided and match, while Both against None does not.
            if (IsAided(measCond1.AidedEars, lsData1.Ear) != IsAided(measCond2.AidedEars, lsData2.Ear))
            {
                return false;
            }
            return true;
        }
        private static bool IsAided(Ears aidedEars, Ear ear)
        {
            return EarIsInEars(ear, aidedEars);
        }
        /// <summary>
        /// Any Ears value not listed falls to the default and counts as not aided.
        /// </summary>
        private static bool EarIsInEars(Ear ear, Ears ears)
        {
            switch (ears)
            {
                case Ears.None:
                    return false;
                case Ears.Right:
                    return ear == Ear.Right;
                case Ears.Left:
                    return ear == Ear.Left;
                case Ears.Both:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Immutable after construction; it ties one measurement to its ear and to the timestamp used
    /// for grouping.
    /// </summary>
    class LoudnessScalingMeasurementContainer
    {
        internal LoudnessScalingMeasurementContainer(Ear ear, DateTime timeStamp, LoudnessScalingMeasurement measurement)
        {
            Ear = ear;
            TimeStamp = timeStamp;
            Measurement = measurement;
        }

        internal LoudnessScalingMeasurement Measurement { get; private set; }
        internal DateTime TimeStamp { get; private set; }
        internal Ear Ear { get; private set; }
    }
    public class LoudnessScalingmeasurementPair
    {
        /// <summary>
        /// container1 is required and container2 is optional, so at least one slot of the pair is
        /// filled.
        /// </summary>
        internal LoudnessScalingmeasurementPair(LoudnessScalingMeasurementContainer container1, LoudnessScalingMeasurementContainer container2)
        {
            if (container1 == null)
            {
                throw new ArgumentException("container1 cannot be null");
            }
            if (container2 != null && container1.Ear == container2.Ear)
            {
                throw new ArgumentException("Two measurements in a pair cannot have same ear");
            }
            TimeStamp = container1.TimeStamp;
            // Example: with container1 right and container2 left, Leftmeasurement comes from
            // container2 and RightMeasurement from container1. If container2 is null, the other
            // slot stays null. TimeStamp is taken from container1 only.
            Leftmeasurement = container1.Ear == Ear.Left ? container1.Measurement : container2?.Measurement;
            RightMeasurement = container1.Ear == Ear.Right ? container1.Measurement : container2?.Measurement;
        }

        internal DateTime TimeStamp { get; }
        internal LoudnessScalingMeasurement Leftmeasurement { get; }
        internal LoudnessScalingMeasurement RightMeasurement { get; }
    }

}
