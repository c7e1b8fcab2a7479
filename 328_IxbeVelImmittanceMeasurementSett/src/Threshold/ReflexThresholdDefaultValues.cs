/*
 * Supplies the default values and the allowed minimum and maximum for the reflex threshold
 * measurement settings, as constants and as small getters that each return a fixed number.
 * CreateDefaultSettings gathers one default per setting id into a dictionary by calling the same
 * constants and getters, so changing a default in a getter also changes the initial settings. The
 * public getters serve the interface, and the internal members can only be reached from this
 * assembly.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ReflexThreshld = IxbeVel.Immittance.MeasurementSettings.Interface.ReflexThresholdMeasurementSettingId;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    [RegisterType(typeof(IReflexThresholdDefaultValues))]
    public sealed class ReflexThresholdDefaultValues : IReflexThresholdDefaultValues, ISingletonInScopeDependency
    {
        /// <summary>
        /// These are kept internal so that other code in the assembly can reuse the same numbers.
        /// ManualStimulusLevel (80) lies inside the range of 50 to 120 set by
        /// ManualStimulusLevelMin and ManualStimulusLevelMax.
        /// </summary>
        internal const double                 SequenceDecayLevel          = 50.0;
        internal const double                 ManualStimulusLevel         = 80;
        internal const double                 ManualStimulusLevelMin      = 50;
        internal const double                 ManualStimulusLevelMax      = 120.0;
        internal const int                    ProbeToneFrequency          = 226;
        internal const StimulusOutput         ManualStimulusOutput        = StimulusOutput.Ipsi;
        internal const double                 ThresholdCriterion          = 0.02;
        private const ThresholdVerification   ThresholdVerificationDefault = ThresholdVerification.AlwaysVerify;
        private const ThresholdSearch         ThresholdSearchDefault      = ThresholdSearch.Regular;
        internal const ContraStimulus         ContraStimulusDefault        = ContraStimulus.Ipsi250Hz;
        internal const bool                   IncludeIpsiThresholdInAutoSequence = true;
        internal const bool                   IncludeContraThresholdInAutoSequence = false;
        /// <summary>
        /// One shared instance with only the 500, 1000 and 2000 Hz flags set, so its SignalTypes is
        /// [Freq500Hz, Freq1kHz, Freq2kHz]. Every dictionary built by CreateDefaultSettings holds
        /// this same object, so changing a flag through any of them shows up in all of them and in
        /// later defaults.
        /// </summary>
        internal ReflexThresholdAutoStimulus ReflexThresholdAutoStimulus = new ReflexThresholdAutoStimulus
        {
            AutoStimulus500Hz = true,
            AutoStimulus1000Hz = true,
            AutoStimulus2000Hz = true
        };
        [ExcludeFromCodeCoverage]
        public ReflexThresholdDefaultValues()
        {
        }

        /// <summary>
        /// Each time value has a default with its own minimum and maximum, and every default lies
        /// inside its range. For example, the stim time of 1.32 is within 0.96 to 3.0, and the post
        /// time of 0.72 is within 0.6 to 3.0.
        /// </summary>
        public double GetStimTimeDefault()
        {
            return 1.32d;
        }

        public double GetStimTimeMin()
        {
            return 0.96d;
        }

        public double GetStimTimeMax()
        {
            return 3.0d;
        }

        public double GetPostTimeDefault()
        {
            return 0.72d;
        }

        public double GetPostTimeMin()
        {
            return 0.6d;
        }

        public double GetPostTimeMax()
        {
            return 3.0d;
        }

        public double GetPreTimeDefault()
        {
            return 0.48d;
        }

        [ExcludeFromCodeCoverage]
        public double GetPreTimeMin()
        {
            return 0.36d;
        }

        [ExcludeFromCodeCoverage]
        public double GetPreTimeMax()
        {
            return 3.0d;
        }

        /// <summary>
        /// Pause time defaults to its minimum of 0, and its upper bound is 5.
        /// </summary>
        internal double GetPauseTimeDefault()
        {
            return 0;
        }

        internal double GetPauseTimeMin()
        {
            return 0;
        }

        internal double GetPauseTimeMax()
        {
            return 5;
        }

        /// <summary>
        /// The tone start level default reuses ManualStimulusLevel (80), inside the range of 50 to
        /// 95. The noise start level default of 50 sits at the lower edge of that range.
        /// </summary>
        internal double GetStimulusStartLevelDefault()
        {
            return ManualStimulusLevel;
        }

        internal double GetStimulusStartLevelNoiseDefault()
        {
            return 50;
        }

        internal double GetStimulusStartLevelMin()
        {
            return 50;
        }

        internal double GetStimulusStartLevelMax()
        {
            return 95;
        }

        /// <summary>
        /// The max level default of 105 is above the start level maximum of 95, so a start level
        /// inside its range never exceeds the default max level.
        /// </summary>
        internal double GetStimulusMaxLevelDefault()
        {
            return 105;
        }

        internal double GetStimulusMaxLevelMin()
        {
            return 50;
        }

        /// <summary>
        /// Shares its upper bound with the manual level, so both are capped at
        /// ManualStimulusLevelMax (120).
        /// </summary>
        internal double GetStimulusMaxLevelMax()
         {
            return ManualStimulusLevelMax;
        }

        internal DbStepSize GetStimulusIncrementLevelDefault()
        {
            return  DbStepSize.ZeroPointFiveDbStepSize;
        }

        internal double GetStartLevelNoiseDefault()
        {
            return 70;
        }

        internal double GetStartLevelNoiseMin()
        {
            return 50;
        }

        internal double GetStartLevelNoiseMax()
        {
            return 90;
        }

        public double GetSequenceDecayLevel()
        {
            return SequenceDecayLevel;
        }
        internal ReflexSignalType GetManualSignalType()
        {
            return ReflexSignalType.Freq1kHz;
        }

        /// <summary>
        /// Returns a new dictionary on each call. ManualLevel and StimulusStartLevel both start at
        /// 80, StimulusOutputMultisignal starts at Ipsi (the same value as ManualStimulusOutput),
        /// and DevicedBump starts at false.
        /// </summary>
        internal Dictionary<ReflexThreshld, object> CreateDefaultSettings()
        {
            return new Dictionary<ReflexThreshld, object>
                       {
                           {ReflexThreshld.PreTime, GetPreTimeDefault()},
                           {ReflexThreshld.StimTime, GetStimTimeDefault()},
                           {ReflexThreshld.PostTime, GetPostTimeDefault()},
                           {ReflexThreshld.PauseTime, GetPauseTimeDefault()},
                           {ReflexThreshld.ManualSignalType, GetManualSignalType()},
                           {ReflexThreshld.StimulusOutputMultisignal, StimulusOutput.Ipsi},
                           {ReflexThreshld.StimulusStartLevel, GetStimulusStartLevelDefault()},
                           {ReflexThreshld.StimulusStartLevelNoise, GetStimulusStartLevelNoiseDefault()},
                           {ReflexThreshld.StimulusMaxLevel, GetStimulusMaxLevelDefault()},
                           {ReflexThreshld.StimulusIncrementLevel, GetStimulusIncrementLevelDefault()},
                           {ReflexThreshld.ManualLevel, ManualStimulusLevel},
                           {ReflexThreshld.ThresholdCriterion, ThresholdCriterion},
                           {ReflexThreshld.ThresholdVerification, ThresholdVerificationDefault},
                           {ReflexThreshld.ThresholdSearch, ThresholdSearchDefault},
                           {ReflexThreshld.ContraStimulus, ContraStimulusDefault},
                           {ReflexThreshld.IncludeIpsi, IncludeIpsiThresholdInAutoSequence},
                           {ReflexThreshld.IncludeContra, IncludeContraThresholdInAutoSequence},
                           {ReflexThreshld.ReflexThresholdAutoStimulus, ReflexThresholdAutoStimulus},
                           {ReflexThreshld.DevicedBump, false}
                       };
        }
    }
}
