/*
 * Builds reflex threshold points for each ear and each stimulus output from a set of reflex tests.
 * Only tests of threshold type are used. They are split into the four ear and output slots, and
 * each slot is grouped into measurements that share stimulus type and probe tone frequency.
 * ReflexTests.GetThresholdStatusOfMatchingTests picks one test per measurement. Each picked test
 * with a status other than None becomes a point holding stimulus kind, frequency in Hz, level and
 * a found flag. All four slots exist from construction, so a lookup by ear and output always finds
 * a list.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using Ear = IxbeVel.Immittance.Interface.Ear;
using ReflexTests = IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexTests;
using ReflexType = IxbeVel.Immittance.Interface.ReflexType;
using StimulusType = IxbeVel.Immittance.DataModel.Interface.Reflex.StimulusType;

namespace IxbeVel.Immittance.DataModel.Reflex
{
    internal class ReflexThresholds : Dictionary<Ear, IDictionary<StimulusOutput, IEnumerable<IReflexThresholdPoint>>>, IReflexThresholds
    {
        public ReflexThresholds()
        {
            this[Ear.Left] = new Dictionary<StimulusOutput, IEnumerable<IReflexThresholdPoint>>();
            this[Ear.Right] = new Dictionary<StimulusOutput, IEnumerable<IReflexThresholdPoint>>();

            this[Ear.Left][StimulusOutput.Ipsilateral] = new List<ReflexThresholdPoint>();
            this[Ear.Left][StimulusOutput.Contralateral] = new List<ReflexThresholdPoint>();
            this[Ear.Right][StimulusOutput.Ipsilateral] = new List<ReflexThresholdPoint>();
            this[Ear.Right][StimulusOutput.Contralateral] = new List<ReflexThresholdPoint>();
        }


        /// <summary>
        /// Replaces all four slot lists on each call, so nothing from an earlier call survives.
        /// </summary>
        public void UpdateReflexThresholds(IEnumerable<IReflexTest> reflexTests)
        {
            // The filter is lazy and runs again against reflexTests for each of the four slots
            // below.
            var thresholdTests = reflexTests.Where(x => x.ReflexType == ReflexType.Threshold);
            this[Ear.Left][StimulusOutput.Ipsilateral] = GetThresholds(thresholdTests, Ear.Left, StimulusOutput.Ipsilateral);
            this[Ear.Left][StimulusOutput.Contralateral] = GetThresholds(thresholdTests, Ear.Left, StimulusOutput.Contralateral);
            this[Ear.Right][StimulusOutput.Ipsilateral] = GetThresholds(thresholdTests, Ear.Right, StimulusOutput.Ipsilateral);
            this[Ear.Right][StimulusOutput.Contralateral] = GetThresholds(thresholdTests, Ear.Right, StimulusOutput.Contralateral);
        }

        private IEnumerable<IReflexThresholdPoint> GetThresholds(IEnumerable<IReflexTest> thresholdTests, Ear ear, StimulusOutput stimOutput)
        {
            var actualTests = thresholdTests.Where(x => x.Ear == ear && x.StimulusOutput == stimOutput);
            var measurements = SortMeasurements(actualTests);

            var thresholdPoints = new List<IReflexThresholdPoint>();
            foreach (var measurement in measurements)
            {
                // A measurement whose picked test is null or has status None adds no point, so a
                // slot can end up shorter than its measurement count, or empty.
                if(GetThresholdPoints(measurement) != null)
                thresholdPoints.Add(GetThresholdPoints(measurement));
            }
            return thresholdPoints;
        }

        /// <summary>
        /// Keeps peeling off the group that matches the first remaining test until none are left;
        /// groups come out in order of first appearance.
        /// </summary>
        private IEnumerable<IEnumerable<IReflexTest>> SortMeasurements(IEnumerable<IReflexTest> actualTests)
        {
            // ToArray fixes the caller's sequence once, so the chained Where and Except calls do
            // not rerun the caller's query.
            IEnumerable<IReflexTest> srcList = actualTests.ToArray();
            var measurements = new List<IEnumerable<IReflexTest>>();
            var measurement = ExtractMeasurement(ref srcList);
            while (measurement != null)
            {
                measurements.Add(measurement);
                measurement = ExtractMeasurement(ref srcList);
            }
            return measurements;
        }

        /// <summary>
        /// Takes the first remaining test as reference and returns every test with its stimulus
        /// type and probe tone frequency, the reference included. Through ref, sourceList is
        /// narrowed to the remainder. Example: A (1 kHz stimulus, 226 probe), B (500 Hz, 226) and C
        /// (1 kHz, 226) yield A and C first, then B, then null.
        /// </summary>
        private IEnumerable<IReflexTest> ExtractMeasurement(ref IEnumerable<IReflexTest> sourceList)
        {
            if (sourceList.Count() == 0)
            {
                return null;
            }
            var referenceTest = sourceList.ElementAt(0);
            var measurement = sourceList.Where(x => x.StimulusType == referenceTest.StimulusType && x.ProbeToneFrequency == referenceTest.ProbeToneFrequency);
            // Except is a set difference, so it also collapses duplicate entries among the tests
            // that remain; both sequences stay lazy and build on the earlier list.
            sourceList = sourceList.Except(measurement);
            return measurement;
        }


        private IReflexThresholdPoint GetThresholdPoints(IEnumerable<IReflexTest> measurement)
        {   
            // Which test represents the measurement is decided by
            // ReflexTests.GetThresholdStatusOfMatchingTests.
            var thresholdTest = ReflexTests.GetThresholdStatusOfMatchingTests(measurement);
            if(thresholdTest != null && thresholdTest.ThresholdStatus != ThresholdStatus.None)
                return new ReflexThresholdPoint(thresholdTest);
            return null;
        }
    }

    internal class ReflexThresholdPoint : IReflexThresholdPoint
    {
        public ReflexThresholdPoint(IReflexTest reflexTest)
        {
            // The stimulus type is parsed first, so a None or Unknown signal throws from the
            // constructor before any other property is set.
            StimulusType = ParseStimulusType(reflexTest.StimulusType);
            Frequency = ParseFrequency(reflexTest.StimulusType);
            // Only Observed and Repeated count as found; any other status still yields a point,
            // with ThresholdFound false.
            ThresholdFound = reflexTest.ThresholdStatus == ThresholdStatus.Observed || reflexTest.ThresholdStatus == ThresholdStatus.Repeated;
            Level = reflexTest.StimulusLevel;
        }

        public double Frequency { get; private set; }
        public double Level { get; private set; }
        public StimulusType StimulusType { get; private set; }
        public bool ThresholdFound { get; private set; }

        /// <summary>
        /// Only pure tones map to Hz; noise signals and any other value give NaN, so a noise
        /// point's Frequency is NaN.
        /// </summary>
        private double ParseFrequency(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType._250Hz:
                    return 250;
                case ReflexSignalType._500Hz:
                    return 500;
                case ReflexSignalType._1kHz:
                    return 1000;
                case ReflexSignalType._2kHz:
                    return 2000;
                case ReflexSignalType._3kHz:
                    return 3000;
                case ReflexSignalType._4kHz:
                    return 4000;
                case ReflexSignalType._6kHz:
                    return 6000;
                default:
                    return double.NaN;
            }
        }

        private StimulusType ParseStimulusType(ReflexSignalType signalType)
        {
            // Every pure tone collapses to Tone; its pitch is kept only through ParseFrequency.
            switch (signalType)
            {
                case ReflexSignalType.None:
                    throw new System.ArgumentOutOfRangeException("signalType = None");
                case ReflexSignalType.Unknown:
                    throw new System.ArgumentOutOfRangeException("signalType = Unknown");
                case ReflexSignalType._250Hz:
                case ReflexSignalType._500Hz:
                case ReflexSignalType._1kHz:
                case ReflexSignalType._2kHz:
                case ReflexSignalType._3kHz:
                case ReflexSignalType._4kHz:
                case ReflexSignalType._6kHz:
                    return StimulusType.Tone;
                case ReflexSignalType.BroadBandNoise:
                    return StimulusType.BroadBandNoise;
                case ReflexSignalType.WhiteNoise:
                    return StimulusType.WhiteNoise;
                case ReflexSignalType.BroadBandNoiseLowFrequencies:
                    return StimulusType.LowFrequencyNoise;
                default:
                    throw new System.ArgumentOutOfRangeException("Unexpected signalType");
            }
        }
    }

}
