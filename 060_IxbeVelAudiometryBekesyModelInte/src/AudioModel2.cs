/*
 * Defines the serializable data model for a Bekesy audiogram. A BekesyTest holds measurements, and
 * each measurement pairs one set of MeasurementConditions with a curve of points giving frequency,
 * intensity and masking intensity. BekesyId wraps a Guid as the aggregate identifier. The two
 * enums add alias names that share numeric values with the base members.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Audiometry.Interface;
using System.Runtime.Serialization;
using static IxbeVel.Audiometry.Interface.Intensity;

namespace IxbeVel.Audiometry.BekesyModel.Interface
{
    public class BekesyId : AggregateId
    {
        /// <summary>
        /// Generates a new random Guid, so each call, including through CreateId, yields a distinct
        /// identifier; use the Guid overload to rebuild an existing one.
        /// </summary>
        public BekesyId()
            : this(System.Guid.NewGuid()) { }

        public BekesyId(System.Guid id)
            : base(id) { }

        public static BekesyId CreateId()
        {
            return new BekesyId();
        }
    }

    [DataContract]
    public struct BekesyPoint 
    {
        [DataMember]
        public double Frequency { get; private set; }

        [DataMember]
        public double Intensity { get; private set; }

        [DataMember]
        public double MaskingIntensity { get; private set; }

        /// <summary>
        /// The this() call zero-initializes the struct so that the auto-property backing fields are
        /// assigned before the setters run; a default BekesyPoint has all three values at 0.
        /// </summary>
        public BekesyPoint(double freq, double intensity, double maskingIntensity)
            : this() 
        {
            Frequency = freq;
            Intensity = intensity;
            MaskingIntensity = maskingIntensity;
        }
    }

    [DataContract]
    public class MeasurementConditions
    {
        public MeasurementConditions(Ear targetEar, Transducer transducer, IntensityUnit intensityUnit, FrequencyUpdateMethod frequencyUpdateMethod, SignalType signalType)
        {
            TargetEar = targetEar;
            Transducer = transducer;
            IntensityUnit = intensityUnit;
            FrequencyUpdateMethod = frequencyUpdateMethod;
            Signal = signalType;
        }

        [DataMember]
        public IntensityUnit IntensityUnit { get; private set; }

        [DataMember] 
        public Ear TargetEar { get; private set; }

        [DataMember]
        public Transducer Transducer { get; private set; }

        [DataMember]
        public FrequencyUpdateMethod FrequencyUpdateMethod { get; private set; }

        [DataMember]
        public SignalType Signal { get; private set; }
    }

    [DataContract]
    public class BekesyMeasurement
    {
        /// <summary>
        /// The curve sequence is stored by reference, not copied, so a lazy enumerable is
        /// re-evaluated each time Curve is enumerated.
        /// </summary>
        public BekesyMeasurement(MeasurementConditions condition, IEnumerable<BekesyPoint> curve)
        {
            Condition = condition;
            Curve = curve;
        }

        [DataMember]
        public MeasurementConditions Condition { get; private set; }

        [DataMember]
        public IEnumerable<BekesyPoint> Curve { get; private set; }
    }

    /// <summary>
    /// Relevant information for a Bekesy Audiogram.
    /// </summary>
    [DataContract]
    public class BekesyTest
    {
        /// <summary>
        /// Leaves Measurements null until a subclass or the serializer assigns it.
        /// </summary>
        public BekesyTest() { }
        public BekesyTest(IEnumerable<BekesyMeasurement> measurements) 
        {
            Measurements = measurements;
        }

        [DataMember]
        public IEnumerable<BekesyMeasurement> Measurements { get; protected set; }
    }

    /// <summary>
    /// Several names share one value, for example Fixed, Logarithmic and Bekesy are all 3, so
    /// Enum.ToString on such a value is not guaranteed to return any particular one of them.
    /// </summary>
    public enum FrequencyUpdateMethod
    {
        Unknown = 0,
        IncreasingSweep = 1,
        DecreasingSweep = 2,
        Fixed = 3,

        // The names the session parser uses, in the same order as the audiometer data's methods
        SemiContinuous = IncreasingSweep,
        Manual = DecreasingSweep,
        Logarithmic = Fixed,

        // The name the Bekesy presentation (284) uses for fixed-frequency tracking
        Bekesy = Fixed
    }

    public enum SignalType
    {
        Unknown = 0,
        Pulsed = 1,
        Steady = 2,
        Continuous = Steady,

        // The names the Bekesy presentation (284) uses
        Wbn,
        BekesyContinious = Steady
    }
}
