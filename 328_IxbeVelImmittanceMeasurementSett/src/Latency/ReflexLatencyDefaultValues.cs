/*
 * Supplies fixed defaults and allowed ranges for latency reflex measurement settings. Every getter
 * returns a literal or one of the constants, so instances hold no state. The RegisterType
 * attribute exposes the class as IReflexLatencyDefaultValues, and it carries the
 * ISingletonInScopeDependency marker. CreateDefaultSettings bundles the manual signal type, output
 * and stimulus level into a new dictionary keyed by setting id.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Latency
{
    /// <summary>
    /// ReflexLatencyDefaultValues
    /// </summary>
    [RegisterType(typeof(IReflexLatencyDefaultValues))]
    public sealed class ReflexLatencyDefaultValues : IReflexLatencyDefaultValues, IReflexDefaultValuesBase, ISingletonInScopeDependency
    {
        /// <summary>
        /// Internal constants are readable elsewhere in the assembly; GetSequenceDecayLevel simply
        /// returns SequenceDecayLevel.
        /// </summary>
        internal const double SequenceDecayLevel = 50.0;
        /// <summary>
        /// The default of 80 lies inside the 50 to 120 range given by the Min and Max constants
        /// below.
        /// </summary>
        internal const double ManualStimulusLevel = 80.0;
        internal const double ManualStimulusLevelMin = 50.0;
        internal const double ManualStimulusLevelMax = 120.0;
        internal const int ProbeToneFrequency = 226;
        internal const StimulusOutput ManualStimulusOutput = StimulusOutput.Internal;
        /// <summary>
        /// DecayLevelRoofMax doubles as the upper bound returned by GetStimulusMaxLevelMax.
        /// </summary>
        internal const double DecayLevelRoofMin = 90.0;
        internal const double DecayLevelRoofMax = 120.0;

        [ExcludeFromCodeCoverage]
        public ReflexLatencyDefaultValues()
        {
        }

        /// <summary>
        /// Each default sits inside its own min/max pair: stim time 10 within 0.96 to 15, post time
        /// 1 within 0.36 to 3, pre time 1 within 0.24 to 3.
        /// </summary>
        public double GetStimTimeDefault() { return 10; }

        public double GetStimTimeMin() { return 0.96; }

        public double GetStimTimeMax() { return 15; }

        public double GetPostTimeDefault() { return 1; }

        public double GetPostTimeMin() { return 0.36; }

        public double GetPostTimeMax() { return 3; }

        public double GetPreTimeDefault() { return 1; }

        [ExcludeFromCodeCoverage]
        public double GetPreTimeMin() { return 0.24; }

        [ExcludeFromCodeCoverage]
        public double GetPreTimeMax() { return 3; }

        internal double GetPauseTimeDefault() { return 1; }

        /// <summary>
        /// A pause time of zero is allowed; the range runs from 0 to 5 with a default of 1.
        /// </summary>
        internal double GetPauseTimeMin() { return 0; }

        internal double GetPauseTimeMax() { return 5; }

        internal double GetStimulusMaxLevelMax() { return DecayLevelRoofMax; }

        internal DbStepSize GetStimulusIncrementLevelDefault() { return DbStepSize.L2Db; }

        public double GetSequenceDecayLevel() { return SequenceDecayLevel; }

        /// <summary>
        /// Returns the enum boxed as object so it can go straight into the object-valued settings
        /// dictionary.
        /// </summary>
        internal object GetManualSignalType() { return ReflexSignalType.Broadband; }

        internal Dictionary<ReflexLatencyMeasurementSettingId, object> CreateDefaultSettings()
        {
            // A fresh dictionary is built on each call, so a caller can change it without
            // affecting later calls.
            return new Dictionary<ReflexLatencyMeasurementSettingId, object>
            {
                { ReflexLatencyMeasurementSettingId.ManualSignalType, GetManualSignalType() },
                { ReflexLatencyMeasurementSettingId.ManualStimulusOutput, ManualStimulusOutput },
                { ReflexLatencyMeasurementSettingId.ManualStimulusLevel, ManualStimulusLevel }
            };
        }
    }
}
