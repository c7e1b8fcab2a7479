/*
 * Supplies fixed defaults for settings that do not depend on standard, device or locale, and
 * builds a new dictionary of them keyed by GeneralMeasurementSettingId on each call. Every
 * returned dictionary holds the same presentation-order array and the same auto-sequence object,
 * so a change made to either through one dictionary shows up in all the others.
 */
namespace IxbeVel.Immittance.MeasurementSettings.General
{
    using System.Collections.Generic;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;

    /// <summary>
    /// Container for the settings that are not depending on standard, device or local
    /// </summary>
    internal static class GeneralDefaultValues
    {
        internal const Ear Ear = Ear.Right;
        internal const int ProbeToneFrequency = 226;
        internal const double PressureOffset = 0.0;
        internal const bool StartSequenceFromShoulderBox = false;
        /// <summary>
        /// Static and not readonly, so assigning a new object here changes what later
        /// GetDefaultMeasurementSettings calls return.
        /// </summary>
        internal static IGeneralAutoSequence _autoSequence = new GeneralAutoSequenceDefaultValues();
        private static readonly ReflexSignalType[] StimulusPresentationOrder = new[]
        {
            ReflexSignalType.Freq500Hz,
            ReflexSignalType.Freq1kHz,
            ReflexSignalType.Freq2kHz,
            ReflexSignalType.Freq4kHz,
            ReflexSignalType.BBN,
            ReflexSignalType.LBN,
            ReflexSignalType.HBN
        };

        internal static Dictionary<GeneralMeasurementSettingId, object> GetDefaultMeasurementSettings()
        {
            var ret = new Dictionary<GeneralMeasurementSettingId, object>
            {
                { GeneralMeasurementSettingId.Ear, Ear.Right },
                { GeneralMeasurementSettingId.ProbeTone_Frequency, ProbeToneFrequency },
                { GeneralMeasurementSettingId.PressureOffset, 0.0 },
                { GeneralMeasurementSettingId.StimulusPresentationOrder, StimulusPresentationOrder },
                { GeneralMeasurementSettingId.AutoSequence, _autoSequence }
            };
            return ret;
        }
    }
}
