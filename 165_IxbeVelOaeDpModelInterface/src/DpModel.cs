/*
 * Defines the serializable data contracts for a Dp session and its measurements. Dp<T> holds an id
 * of an AggregateId-derived type, a start time, an open flag and a read-only list of DpTest
 * curves; each DpTest carries its setup, a result and a sequence of DpPoint, and each DpPoint keys
 * DpSubPoint values by DpType beside a FrequencySpectrum. DpMeasurementSetup adds shared sweep,
 * stimulus and noise settings to MeasurementSetup, which DpGramMeasurementSetup extends with a
 * frequency range and L1, L2 values and DpIoMeasurementSetup with level ranges, steps and one test
 * frequency. Properties are assigned only in constructors, through private setters marked
 * [DataMember].
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Interface
{
    /// <summary>
    /// T ties the session to one id type; DpGramRId, DpGramLId, DpIoRId and DpIoLId all satisfy the
    /// AggregateId constraint.
    /// </summary>
    [DataContract]
    public class Dp<T> where T : AggregateId
    {
        /// <summary>
        /// Rebuilds every incoming DpTest through the DpTest constructor from the same property
        /// values, so Tests holds new DpTest objects while their DpPoints sequences stay the same
        /// references the caller passed in.
        /// </summary>
        public Dp(IEnumerable<DpTest> tests, T id, DateTime sessionStartTime, bool isOpen)
        {
            var testsList = new List<DpTest>();
            // A null tests is swapped for the still-empty testsList itself; the loop then runs
            // zero times, so nothing is added during enumeration and Tests ends up empty instead
            // of null.
            tests = tests ?? testsList;
            foreach (var dpTest in tests)
                testsList.Add(new DpTest(dpTest.Comment, dpTest.MeasurementSetup, dpTest.MeatalResponse,
                    dpTest.Timestamp, dpTest.CurveId, dpTest.NormName, dpTest.DpResult, dpTest.DpPoints));

            // testsList is local and only reachable through this wrapper, so callers cannot add,
            // remove or replace tests after construction.
            Tests = new ReadOnlyCollection<DpTest>(testsList);
            Id = id;
            SessionStartTime = sessionStartTime;
            IsOpen = isOpen;
        }

        [DataMember] public ReadOnlyCollection<DpTest> Tests { get; private set; }
        [DataMember] public T Id { get; private set; }
        [DataMember] public DateTime SessionStartTime { get; private set; }
        [DataMember] public bool IsOpen { get; private set; }
    }

    [DataContract]
    public class DpGramMeasurementSetup : DpMeasurementSetup
    {
        /// <summary>
        /// The first seventeen parameters go unchanged and in order to DpMeasurementSetup; only the
        /// frequency, level, points-per-octave and stop settings are kept here.
        /// </summary>
        public DpGramMeasurementSetup(string title, int deviceSerialNo,
            DpStimulusCorrection dpStimulusCorrection, double f2F1Ratio, SweepDirection sweepDirection,
            int sweepsPerBlock, int sweeps, int blocks, int retry, bool responseAutoStop, int responseDpIndex,
            double absoluteDpAmplitude,
            double sNRatio, double sNRatioStdDev, DateTime calibrationDate, double maxLevelCorrection,
            double noiseRejectLevel, double lowerFrequency, double upperFrequency,
            double l1, double l2, PointsPerOctave pointsPerOctave, bool useAdvandedFrequencySelection,
            IEnumerable<double> advancedFrequencySelection, double percentPassedAllFrequencies,
            double percentPassedEachOctave, bool stopWhenPassed, bool stopWhenNoChanceToPass)
            : base(title, deviceSerialNo, dpStimulusCorrection, f2F1Ratio, sweepDirection, sweepsPerBlock, sweeps,
                blocks, retry, responseAutoStop, responseDpIndex, absoluteDpAmplitude, sNRatio, sNRatioStdDev,
                calibrationDate, maxLevelCorrection, noiseRejectLevel)
        {
            // Stored as given, with no check that LowerFrequency is below UpperFrequency or that
            // L1 and L2 fall in any range.
            LowerFrequency = lowerFrequency;
            UpperFrequency = upperFrequency;
            L1 = l1;
            L2 = l2;

            PointsPerOctave = pointsPerOctave;
            // UseAdvandedFrequencySelection and AdvancedFrequencySelection are stored side by side
            // with no consistency check; the range and points-per-octave values are kept whichever
            // way the flag is set.
            UseAdvandedFrequencySelection = useAdvandedFrequencySelection;
            // Kept as the caller's sequence, not copied with ToList as
            // FrequencySpectrum.Amplitudes is, so a deferred query passed here is re-run each time
            // the property is enumerated.
            AdvancedFrequencySelection = advancedFrequencySelection;
            PercentPassedAllFrequencies = percentPassedAllFrequencies;
            PercentPassedEachOctave = percentPassedEachOctave;
            StopWhenPassed = stopWhenPassed;
            StopWhenNoChanceToPass = stopWhenNoChanceToPass;
        }

        [DataMember] public double LowerFrequency { get; private set; }
        [DataMember] public double UpperFrequency { get; private set; }
        [DataMember] public double L1 { get; private set; }
        [DataMember] public double L2 { get; private set; }

        [DataMember] public PointsPerOctave PointsPerOctave { get; private set; }
        [DataMember] public bool UseAdvandedFrequencySelection { get; private set; }
        [DataMember] public IEnumerable<double> AdvancedFrequencySelection { get; private set; }
        [DataMember] public double PercentPassedAllFrequencies { get; private set; }
        [DataMember] public double PercentPassedEachOctave { get; private set; }
        [DataMember] public bool StopWhenPassed { get; private set; }
        [DataMember] public bool StopWhenNoChanceToPass { get; private set; }
    }

    [DataContract]
    public class DpIoMeasurementSetup : DpMeasurementSetup
    {
        /// <summary>
        /// As in DpGramMeasurementSetup, seventeen parameters pass through to DpMeasurementSetup;
        /// the seven level-range, step and test-frequency values are kept here.
        /// </summary>
        public DpIoMeasurementSetup(string title, int deviceSerialNo,
            DpStimulusCorrection dpStimulusCorrection, double f2F1Ratio, SweepDirection sweepDirection,
            int sweepsPerBlock, int sweeps, int blocks, int retry, bool responseAutoStop, int responseDpIndex,
            double absoluteDpAmplitude, double sNRatio, double sNRatioStdDev, DateTime calibrationDate,
            double maxLevelCorrection, double noiseRejectLevel, double l1Minimum, double l1Maximum, double l2Minimum,
            double l2Maximum, double l1Step, double l2Step, double testFrequency)
            : base(title, deviceSerialNo, dpStimulusCorrection, f2F1Ratio, sweepDirection, sweepsPerBlock, sweeps,
                blocks, retry, responseAutoStop, responseDpIndex, absoluteDpAmplitude, sNRatio, sNRatioStdDev,
                calibrationDate, maxLevelCorrection, noiseRejectLevel)
        {
            // Assignment order differs from the parameter order, but each line only copies one
            // value; nothing checks that a minimum is at most its maximum or that a step is
            // non-zero.
            L1Minimum = l1Minimum;
            L2Minimum = l2Minimum;
            TestFrequency = testFrequency;
            L1Maximum = l1Maximum;
            L2Maximum = l2Maximum;
            L1Step = l1Step;
            L2Step = l2Step;
        }

        [DataMember] public double L1Minimum { get; private set; }
        [DataMember] public double L1Maximum { get; private set; }
        [DataMember] public double L1Step { get; private set; }
        [DataMember] public double L2Minimum { get; private set; }
        [DataMember] public double L2Maximum { get; private set; }
        [DataMember] public double L2Step { get; private set; }
        [DataMember] public double TestFrequency { get; private set; }
    }

    [DataContract]
    public class DpMeasurementSetup : MeasurementSetup
    {
        /// <summary>
        /// title and deviceSerialNo go to MeasurementSetup; the other fifteen parameters are stored
        /// here, with stimulusCorrection becoming StimulusCorrection.
        /// </summary>
        public DpMeasurementSetup(string title, int deviceSerialNo,
            DpStimulusCorrection stimulusCorrection,
            double f2F1Ratio,
            SweepDirection sweepDirection, int sweepsPerBlock, int sweeps,
            int blocks, int retry, bool responseAutoStop, int responseDpIndex, double absoluteDpAmplitude,
            double sNRatio, double sNRatioStdDev,
            DateTime calibrationDate, double maxLevelCorrection, double noiseRejectLevel)
            : base(title, deviceSerialNo)
        {
            StimulusCorrection = stimulusCorrection;
            MaxLevelCorrection = maxLevelCorrection;
            F2F1Ratio = f2F1Ratio;
            SweepDirection = sweepDirection;
            SweepsPerBlock = sweepsPerBlock;
            Sweeps = sweeps;
            Blocks = blocks;
            Retry = retry;
            NoiseRejectLevel = noiseRejectLevel;


            ResponseAutoStop = responseAutoStop;
            ResponseDpIndex = responseDpIndex;
            AbsoluteDpAmplitude = absoluteDpAmplitude;
            SNRatio = sNRatio;
            SNRatioStdDev = sNRatioStdDev;
            CalibrationDate = calibrationDate;
        }

        [DataMember] public DpStimulusCorrection StimulusCorrection { get; private set; }
        [DataMember] public double MaxLevelCorrection { get; private set; }

        [DataMember] public double F2F1Ratio { get; private set; }
        [DataMember] public SweepDirection SweepDirection { get; private set; }
        [DataMember] public int SweepsPerBlock { get; private set; }
        [DataMember] public int Sweeps { get; private set; }
        [DataMember] public int Blocks { get; private set; }
        [DataMember] public int Retry { get; private set; }
        [DataMember] public double NoiseRejectLevel { get; private set; }


        [DataMember] public bool ResponseAutoStop { get; private set; }
        [DataMember] public int ResponseDpIndex { get; private set; }
        [DataMember] public double AbsoluteDpAmplitude { get; private set; }
        [DataMember] public double SNRatio { get; private set; }
        [DataMember] public double SNRatioStdDev { get; private set; }
        [DataMember] public DateTime CalibrationDate { get; private set; }
    }

    [DataContract]
    public class DpPoint
    {
        /// <summary>
        /// A private field marked [DataMember] so the sub-points serialize; the constructor
        /// replaces the initializer's empty dictionary with the caller's own instance, so that
        /// dictionary is shared and later changes to it show through this point.
        /// </summary>
        [DataMember] private Dictionary<DpType, DpSubPoint> _subPoints = new Dictionary<DpType, DpSubPoint>();

        public DpPoint(double f1, double f2, double f1Level, double f2Level, double f1Correction, double f2Correction,
            double noiseFloor,
            int acceptedSweeps, int rejectedSweeps, DpPointResult dpPointResult,
            FrequencySpectrum frequencySpectrum, double pointTime, DpPointStatus dpPointStatus,
            Dictionary<DpType, DpSubPoint> subPoints)
        {
            F1 = f1;
            F2 = f2;
            F1Level = f1Level;
            F2Level = f2Level;
            F1Correction = f1Correction;
            F2Correction = f2Correction;
            NoiseFloor = noiseFloor;
            AcceptedSweeps = acceptedSweeps;
            RejectedSweeps = rejectedSweeps;
            DpPointResult = dpPointResult;
            FrequencySpectrum = frequencySpectrum;
            PointTime = pointTime;
            DpPointStatus = dpPointStatus;
            _subPoints = subPoints;
        }

        /// <summary>
        /// Maps a zero-based position to a DpType: 0 gives Dp1, 2 gives Dp3, 5 gives Dp6; any other
        /// value, negatives included, throws ArgumentOutOfRangeException. The positions equal the
        /// enum's numeric values 0 to 5.
        /// </summary>
        private static DpType IxToDpType(int ix)
        {
            switch (ix)
            {
                case 0:
                    return DpType.Dp1;
                case 1:
                    return DpType.Dp2;
                case 2:
                    return DpType.Dp3;
                case 3:
                    return DpType.Dp4;
                case 4:
                    return DpType.Dp5;
                case 5:
                    return DpType.Dp6;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Write-only and internal, so only code in this assembly can fill sub-points by position:
        /// this[1] = s stores s under Dp2, adding or replacing that entry; an index outside 0..5
        /// throws in IxToDpType before the dictionary changes.
        /// </summary>
        internal DpSubPoint this[int dpsubpointIx]
        {
            set { _subPoints[IxToDpType(dpsubpointIx)] = value; }
        }

        public DpSubPoint this[DpType dpType]
        {
            // Returns null instead of throwing when no sub-point is stored for dpType, so callers
            // must check for null.
            get { return _subPoints.ContainsKey(dpType) ? _subPoints[dpType] : null; }
            private set { _subPoints[dpType] = value; }
        }

        [DataMember] public double F1 { get; private set; }
        [DataMember] public double F2 { get; private set; }
        [DataMember] public double F1Level { get; private set; }
        [DataMember] public double F2Level { get; private set; }
        [DataMember] public double F1Correction { get; private set; }
        [DataMember] public double F2Correction { get; private set; }
        [DataMember] public double NoiseFloor { get; private set; }
        [DataMember] public int AcceptedSweeps { get; private set; }
        [DataMember] public int RejectedSweeps { get; private set; }
        [DataMember] public DpPointResult DpPointResult { get; private set; }
        [DataMember] public FrequencySpectrum FrequencySpectrum { get; private set; }
        [DataMember] public double PointTime { get; private set; }
        [DataMember] public DpPointStatus DpPointStatus { get; private set; }
    }

    [DataContract]
    public class DpSubPoint
    {
        /// <summary>
        /// NoOfNearBins only sizes the default array below; the constructor replaces it with
        /// nearbins without checking its length, so NearBins can hold any number of values or be
        /// null.
        /// </summary>
        public const int NoOfNearBins = 14;
        private double[] nearBins = new double[NoOfNearBins];

        public DpSubPoint(double dp, double freq, int bin, double snr, double noise, double noiseStdDeviation,
            double[] nearbins)
        {
            Dp = dp;
            Freq = freq;
            Bin = bin;
            Snr = snr;
            Noise = noise;
            NoiseStdDeviation = noiseStdDeviation;
            NearBins = nearbins;
        }

        [DataMember] public double Dp { get; private set; }
        [DataMember] public double Freq { get; private set; }
        [DataMember] public int Bin { get; private set; }
        [DataMember] public double Snr { get; private set; }
        [DataMember] public double Noise { get; private set; }
        [DataMember] public double NoiseStdDeviation { get; private set; }

        /// <summary>
        /// A property over the nearBins field so it can carry [DataMember] with a private setter;
        /// the getter hands out the array itself, so callers can change its elements though they
        /// cannot replace it.
        /// </summary>
        [DataMember]
        public double[] NearBins
        {
            get { return nearBins; }
            private set { nearBins = value; }
        }
    }

    [DataContract]
    public class DpTest : Curve
    {
        /// <summary>
        /// comment, measurementSetup, meatalResponse and timestamp go to Curve; the other four are
        /// stored here, and Dp&lt;T&gt; calls this constructor to rebuild each test it receives.
        /// </summary>
        public DpTest(string comment, MeasurementSetup measurementSetup, MeatalResponse meatalResponse,
            DateTime timestamp, int curveId, string normName, MeasurementResult dpResult,
            IEnumerable<DpPoint> dpPoints)
            : base(comment, measurementSetup, meatalResponse, timestamp)
        {
            CurveId = curveId;
            NormName = normName;
            DpResult = dpResult;
            // The sequence is stored as given, neither copied nor checked for null.
            DpPoints = dpPoints;
        }

        [DataMember] public int CurveId { get; private set; }
        [DataMember] public string NormName { get; private set; }
        [DataMember] public MeasurementResult DpResult { get; private set; }
        [DataMember] public IEnumerable<DpPoint> DpPoints { get; private set; }
    }

    [DataContract]
    public class FrequencySpectrum
    {
        public FrequencySpectrum(double resolution, IEnumerable<double> amplitudes, int noOfBins, double startFrequency)
        {
            Resolution = resolution;
            // ToList copies amplitudes into a new list, so later changes to the caller's
            // collection do not reach Amplitudes; a null amplitudes makes ToList throw
            // ArgumentNullException.
            Amplitudes = amplitudes.ToList();
            // NoOfBins is stored as passed and is not compared with Amplitudes.Count.
            NoOfBins = noOfBins;
            StartFrequency = startFrequency;
        }

        [DataMember] public double Resolution { get; private set; }
        [DataMember] public List<double> Amplitudes { get; private set; }
        [DataMember] public int NoOfBins { get; private set; }
        [DataMember] public double StartFrequency { get; private set; }
    }
}
