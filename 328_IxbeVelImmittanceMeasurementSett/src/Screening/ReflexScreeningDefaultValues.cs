/*
 * Supplies fixed defaults and limits for reflex screening: stimulus, pre, post and pause times,
 * stimulus and start levels per frequency and for noise, step size, manual signal type and
 * presentation counts. Most values are literals or constants returned by getters. The public
 * getters serve the interfaces, and the static ...x versions return the same numbers without
 * needing an instance. The RegisterType attribute registers the class for
 * IReflexScreeningDefaultValues, and CreateDefaultSettings builds the initial settings dictionary
 * from these constants.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Screening
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Threshold;

    [RegisterType(typeof(IReflexScreeningDefaultValues))]
    public sealed class ReflexScreeningDefaultValues : IReflexScreeningDefaultValues, IReflexDefaultValuesBase, ISingletonInScopeDependency
    {
        /// <summary>
        /// Internal constants, so other code in the assembly can read them without an instance.
        /// </summary>
        internal const double SequenceDecayLevel = 50;
        internal const double ManualStimulusLevel = 80;
        internal const double ManualStimulusLevelMin = 50;
        /// <summary>
        /// GetStimulusMaxLevelMax also returns this value, so the manual maximum and the stimulus
        /// max level ceiling change together.
        /// </summary>
        internal const double ManualStimulusLevelMax = 120;
        internal const int ProbeToneFrequency = 226;
        internal const StimulusOutput ManualStimulusOutput = StimulusOutput.Ipsi;

        /// <summary>
        /// Used both by the start-level getters below and by CreateDefaultSettings; 1000 and 2000
        /// Hz start 5 higher than 500 and 4000 Hz.
        /// </summary>
        private const double ScreeningStartLevel500HzDefault = 80;
        private const double ScreeningStartLevel1000HzDefault = 85;
        private const double ScreeningStartLevel2000HzDefault = 85;
        private const double ScreeningStartLevel4000HzDefault = 80;
        private const double ScreeningStartLevelNoiseDefault = 60;

        /// <summary>
        /// Of these flags, default settings enable only 1000 Hz.
        /// </summary>
        internal const bool ScreeningUse500HzDefault = false;
        internal const bool ScreeningUse1000HzDefault = true;
        internal const bool ScreeningUse2000HzDefault = false;
        internal const bool ScreeningUse4000HzDefault = false;
        internal const bool ScreeningUseNoiseDefault = false;

        internal const double ThresholdCriterion = 0.02;

        private const ThresholdVerification ThresholdVerificationDefault = ThresholdVerification.ThresholdVerificationDown;
        private const ThresholdSearch ThresholdSearchDefault = ThresholdSearch.ThresholdSearchBracket;

        internal const ContraStimulus ContraStimulusDefault = ContraStimulus.ContraStimulusOmni;

        internal const bool IncludeIpsiThresholdInAutoSequence = true;
        internal const bool IncludeContraThresholdInAutoSequence = false;

        /// <summary>
        /// A field rather than a constant, so each instance gets its own object; 500, 1000 and 2000
        /// Hz are switched on.
        /// </summary>
        internal ReflexThresholdAutoStimulus ReflexThresholdAutoStimulus = new ReflexThresholdAutoStimulus { AutoStimulus500Hz = true, AutoStimulus1000Hz = true, AutoStimulus2000Hz = true };

        [ExcludeFromCodeCoverage]
        public ReflexScreeningDefaultValues()
        {
        }

        public double GetStimTimeDefault()
        {
            // Each public getter forwards to its static ...x twin, so both paths return the same
            // number.
            return GetStimTimeDefaultx();
        }

        internal static double GetStimTimeDefaultx()
        {
            return 1.3;
        }

        /// <summary>
        /// Stimulus time may range from 0.96 to 3, and the 1.3 default lies inside that range.
        /// </summary>
        public double GetStimTimeMin()
        {
            return 0.96;
        }

        public double GetStimTimeMax()
        {
            return 3;
        }

        public double GetPostTimeDefault()
        {
            return GetPostTimeDefaultx();
        }

        internal static double GetPostTimeDefaultx()
        {
            return 0.5;
        }

        /// <summary>
        /// Post time may range from 0.36 to 3, with a default of 0.5.
        /// </summary>
        public double GetPostTimeMin()
        {
            return 0.36;
        }

        public double GetPostTimeMax()
        {
            return 3;
        }

        internal static double GetPreTimeDefaultx()
        {
            return 0.3;
        }

        public double GetPreTimeDefault()
        {
            return GetPreTimeDefaultx();
        }

        [ExcludeFromCodeCoverage] // Must agree with specification
        public double GetPreTimeMin()
        {
            // Pre time may range from 0.24 to 3, with a default of 0.3.
            return 0.24;
        }

        [ExcludeFromCodeCoverage] // Must agree with specification
        public double GetPreTimeMax()
        {
            return 3;
        }

        /// <summary>
        /// Pause time ranges from 0 to 5 and defaults to 0.
        /// </summary>
        internal double GetPauseTimeDefault()
        {
            return GetPauseTimeDefaultx();
        }

        internal static double GetPauseTimeDefaultx()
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
        /// The stimulus start level defaults to 80 within a range of 75 to 105.
        /// </summary>
        internal double GetStimulusStartLevelDefault()
        {
            return 80;
        }

        internal double GetStimulusStartLevelMin()
        {
            return 75;
        }

        internal double GetStimulusStartLevelMax()
        {
            return 105;
        }

        /// <summary>
        /// The stimulus max level defaults to 105 within a range of 80 to 120.
        /// </summary>
        internal double GetStimulusMaxLevelDefault()
        {
            return 105;
        }

        internal double GetStimulusMaxLevelMin()
        {
            return 80;
        }

        internal double GetStimulusMaxLevelMax()
        {
            return ReflexScreeningDefaultValues.ManualStimulusLevelMax; 
        }

        internal DbStepSize GetStimulusIncrementLevelDefault()
        {
            return GetStimulusIncrementLevelDefaultx();
        }

        internal static DbStepSize GetStimulusIncrementLevelDefaultx()
        {
            return DbStepSize.DbStepSize_3dB;
        }

        /// <summary>
        /// Range for the per-frequency start levels; each per-frequency default above, from 80 to
        /// 85, lies inside 70 to 100.
        /// </summary>
        internal double GetStartLevelMin()
        {
            return 70;
        }

        internal double GetStartLevelMax()
        {
            return 100;
        }

        internal double GetStartLevel500HzDefault()
        {
            return ScreeningStartLevel500HzDefault;
        }

        internal double GetStartLevel1000HzDefault()
        {
            return ScreeningStartLevel1000HzDefault;
        }

        internal double GetStartLevel2000HzDefault()
        {
            return ScreeningStartLevel2000HzDefault;
        }

        internal double GetStartLevel4000HzDefault()
        {
            return ScreeningStartLevel4000HzDefault;
        }

        internal double GetStartLevelNoiseDefault()
        {
            return 70;
        }

        /// <summary>
        /// Noise uses its own start range, 50 to 90, separate from the per-frequency range.
        /// </summary>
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

        /// <summary>
        /// Returned as object, so callers must cast it to ReflexSignalType.
        /// </summary>
        internal object GetManualSignalType()
        {
            return ReflexSignalType.Clicking;
        }

        /// <summary>
        /// Presentations range from 1 to 3 and default to the maximum of 3.
        /// </summary>
        internal int GetMaxNumberOfPresentationsDefault()
        {
            return 3;
        }

        internal int GetMaxNumberOfPresentationsMin()
        {
            return 1;
        }

        internal int GetMaxNumberOfPresentationsMax()
        {
            return 3;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers can change its entries without
        /// affecting later defaults; it holds eleven entries: five start levels, five use flags and
        /// the presentation count.
        /// </summary>
        internal Dictionary<ReflexScreeningMeasurementSettingId, object> CreateDefaultSettings()
        {
            return new Dictionary<ReflexScreeningMeasurementSettingId, object>
                       {
                           {ReflexScreeningMeasurementSettingId.StartLevel500Hz, ScreeningStartLevel500HzDefault},
                           {ReflexScreeningMeasurementSettingId.StartLevel1000Hz, ScreeningStartLevel1000HzDefault},
                           {ReflexScreeningMeasurementSettingId.StartLevel2000Hz, ScreeningStartLevel2000HzDefault},
                           {ReflexScreeningMeasurementSettingId.StartLevel4000Hz, ScreeningStartLevel4000HzDefault},
                           {ReflexScreeningMeasurementSettingId.StartLevelNoise, ScreeningStartLevelNoiseDefault},
                           {ReflexScreeningMeasurementSettingId.Use500Hz, ScreeningUse500HzDefault},
                           {ReflexScreeningMeasurementSettingId.Use1000Hz, ScreeningUse1000HzDefault},
                           {ReflexScreeningMeasurementSettingId.Use2000Hz, ScreeningUse2000HzDefault},
                           {ReflexScreeningMeasurementSettingId.Use4000Hz, ScreeningUse4000HzDefault},
                           {ReflexScreeningMeasurementSettingId.UseNoise, ScreeningUseNoiseDefault},
                           {ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations, GetMaxNumberOfPresentationsDefault()}
                       };
        }
    }
}
