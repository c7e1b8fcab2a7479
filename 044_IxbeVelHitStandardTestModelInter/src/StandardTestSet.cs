/*
 * Models one standard test run: StandardTestSet passes instrument data, HIT box serial numbers,
 * battery and coupler type to HitTest and keeps the rest, namely the test standard, the sweep
 * curves, a DistortionMeasurement built from DistortionPoint values, attack/release and current
 * readings, and four scalar results. Every type is marked for data-contract serialization, and all
 * values are set once in constructors with no checks, so null or out-of-range arguments are stored
 * as given.
 */
using System.Collections.Generic;

using IxbeVel.Hit.Interface;

using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    [DataContract]
    public class StandardTestSet : HitTest
    {
        [DataMember]
        public TestStandard TestStandard { get; }

        /// <summary>
        /// The sequence is kept by reference, not copied: a lazy query passed in runs again on each
        /// enumeration, including serialization, and a caller that changes its list changes this
        /// set.
        /// </summary>
        [DataMember]
        public IEnumerable<StandardSweepMeasurement> MeasurementCurves { get; }

        [DataMember]
        public DistortionMeasurement DistortionMeasurement { get; }

        [DataMember]
        public AttackReleaseMeasurement AttackReleaseMeasurement { get; }

        [DataMember]
        public CurrentComptionMeasurement CurrentComptionMeasurement { get; }

        [DataMember]
        public double EquivalentInputNoise { get; }

        [DataMember]
        public double ReferenceTestGain { get; }

        [DataMember]
        public MeasurementPoint TeleCoilMasl { get; }

        [DataMember]
        public int DirectionalityAdaptationTime { get; }

        /// <summary>
        /// Base values go to HitTest first; each other argument then lands in a get-only property
        /// that no code in the class can reassign later.
        /// </summary>
        public StandardTestSet(
            HearingInstrumentData hearingInstrumentData,
            string hitBoxSerialNumber,
            string hitBoxCouplerMicSerialNumber,
            Battery battery,
            CouplerType couplerType,
            TestStandard testStandard,
            IEnumerable<StandardSweepMeasurement> measurementCurves,
            DistortionMeasurement distortionMeasurement,
            AttackReleaseMeasurement attackReleaseMeasurement,
            CurrentComptionMeasurement currentComptionMeasurement,
            double equivalentInputNoise,
            double referenceTestGain,
            MeasurementPoint teleCoilMasl,
            int directionalityAdaptationTime):
            base(hearingInstrumentData, hitBoxSerialNumber, hitBoxCouplerMicSerialNumber, battery, couplerType)
        {
            TestStandard = testStandard;
            MeasurementCurves = measurementCurves;
            DistortionMeasurement = distortionMeasurement;
            AttackReleaseMeasurement = attackReleaseMeasurement;
            CurrentComptionMeasurement = currentComptionMeasurement;
            EquivalentInputNoise = equivalentInputNoise;
            ReferenceTestGain = referenceTestGain;
            TeleCoilMasl = teleCoilMasl;
            DirectionalityAdaptationTime = directionalityAdaptationTime;
        }
    }

    /// <summary>
    /// A struct, so this property is never null; default(AttackReleaseMeasurement) reads frequency
    /// 0 and both times 0.
    /// </summary>
    [DataContract]
    public struct AttackReleaseMeasurement
    {
        [DataMember]
        public int MeasurementFrequency { get; private set; }

        [DataMember]
        public double AttackTime { get; private set; }

        [DataMember]
        public double ReleaseTime { get; private set; }

        public AttackReleaseMeasurement(int measurementFrequency, double attackTime, double releaseTime)
        {
            MeasurementFrequency = measurementFrequency;
            AttackTime = attackTime;
            ReleaseTime = releaseTime;
        }
    }

    /// <summary>
    /// Same pattern as AttackReleaseMeasurement: private setters, so after construction only
    /// deserialization assigns the three values.
    /// </summary>
    [DataContract]
    public struct CurrentComptionMeasurement
    {
        [DataMember]
        public double CurrentComption { get; private set; }

        [DataMember]
        public double InputLevel { get; private set; }

        [DataMember]
        public int Frequency { get; private set; }

        public CurrentComptionMeasurement(double currentComption, double inputLevel, int frequency)
        {
            CurrentComption = currentComption;
            InputLevel = inputLevel;
            Frequency = frequency;
        }
    }

    [DataContract]
    public struct DistortionPoint
    {
        [DataMember]
        public double DistortionPct { get; private set; }

        [DataMember]
        public double Freq { get; private set; }

        [DataMember]
        public double Input { get; private set; }

        [DataMember]
        public double Output1Harm { get; private set; }

        [DataMember]
        public double Output2Harm { get; private set; }

        [DataMember]
        public double Output3Harm { get; private set; }

        /// <summary>
        /// Parameter order differs from property order: distortionPct is the sixth argument, after
        /// freq, input and the three harmonic outputs, so new DistortionPoint(1000, 70, a, b, c,
        /// 2.5) gives Freq 1000, Input 70 and DistortionPct 2.5.
        /// </summary>
        public DistortionPoint(double freq, double input, double output1Harm, double output2Harm, double output3Harm, double distortionPct)
        {
            DistortionPct = distortionPct;
            Freq = freq;
            Input = input;
            Output1Harm = output1Harm;
            Output2Harm = output2Harm;
            Output3Harm = output3Harm;
        }
    }

    /// <summary>
    /// A class, unlike the value structs beside it, so StandardTestSet.DistortionMeasurement can be
    /// null, and its points sequence is kept by reference just as MeasurementCurves is.
    /// </summary>
    [DataContract]
    public class DistortionMeasurement
    {
        [DataMember]
        public double SignalLevel { get; }

        [DataMember]
        public IEnumerable<DistortionPoint> DistortionPoints { get; }

        public DistortionMeasurement(double signalLevel, IEnumerable<DistortionPoint> distortionPoints)
        {
            SignalLevel = signalLevel;
            DistortionPoints = distortionPoints;
        }
    }
}
